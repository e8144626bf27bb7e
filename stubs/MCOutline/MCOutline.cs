// Stand-in for MCOutline (an outline render effect, not served by any registry): the component that draws an
// outline around a model, switched on and off.
using UnityEngine;

namespace MCOutline
{
    public class MCOutline : MonoBehaviour
    {
        public void ToggleOutline(bool value) => enabled = value;
    }
}
