// Stand-in for Graphy (Tayx.Graphy, not served by NuGet here): the manager's nested enums that the game's
// Tayx.Graphy.UI interfaces name.
using UnityEngine;

namespace Tayx.Graphy
{
    public class GraphyManager : MonoBehaviour
    {
        public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }

        public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }
    }
}
