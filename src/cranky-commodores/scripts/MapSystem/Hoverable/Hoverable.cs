/*
 * Attaches a HoverableID, set in the inspector, to a scene object and exposes it read-only.
 */
using UnityEngine;

namespace Hoverable {
    public class Hoverable : MonoBehaviour {
        [SerializeField]
        private HoverableID _hoverableID;

        public HoverableID HoverableID => _hoverableID;
    }
}
