/*
 * A collider on the map edge that reports entries through a static event carrying its direction
 * and whether it is a pre-trigger; MapBorders listens to that event and pairs the two kinds.
 */
using System;
using UnityEngine;

namespace WorldMap {
    public class MapBorderTrigger : MonoBehaviour {
        [SerializeField]
        private Direction _direction;
        [SerializeField]
        private bool isPretrigger;
        [SerializeField]
        private float _perTriggerZOffsetBase = 10;

        public Direction Direction => _direction;

        public bool IsPretrigger => isPretrigger;

        /// <summary>
        /// Starts with an empty handler so raising it with no subscribers does not throw.
        /// </summary>
        public static event Action<Direction, bool> OnShipTriggerMapBorder = (a, b) => { };

        public void SetDirection(Direction direction) {
            _direction = direction;
        }

        private void Awake() {
            if (isPretrigger) {
                // Pre-triggers are moved back along local z by the base offset divided by the
                // grandparent's z scale; for example, 10 with a scale of 2 gives a local z of -5.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -_perTriggerZOffsetBase / transform.parent.parent.localScale.z);
            }
        }

        private void OnTriggerEnter(Collider coll) {
            // Raised for any collider entering; no filter is applied here.
            OnShipTriggerMapBorder(_direction, isPretrigger);
        }
    }
}
