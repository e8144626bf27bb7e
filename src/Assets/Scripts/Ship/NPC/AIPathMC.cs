/*
 * Turns a destination into a rudder value each frame: the signed horizontal angle from the ship's
 * forward to the destination, divided by the full rudder angle and clamped to -1..1. The value is
 * zero with no destination or once the ship is within the end distance. Init must supply the
 * rudder and ship transform before Update acts.
 */
using UnityEngine;

namespace Pathfinding
{
    public class AIPathMC : MonoBehaviour
    {
        [SerializeField] private float _endReachedDistance = 30f;
        [SerializeField] private float _fullRudderAngle = 45f;

        private AIRudder _rudder;
        private Transform _shipTransform;
        private bool _hasDestination;

        public Vector3 Destination { get; private set; }

        /// <summary>
        /// Uses horizontal distance only, and is false while no destination is set.
        /// </summary>
        public bool ReachedDestination => _hasDestination && FlatOffsetToDestination().magnitude <= _endReachedDistance;

        public void Init(AIRudder rudder, Transform shipTransform)
        {
            _rudder = rudder;
            _shipTransform = shipTransform;
        }

        public void SetDestination(Vector3 destination)
        {
            Destination = destination;
            _hasDestination = true;
        }

        public void ClearDestination()
        {
            _hasDestination = false;
        }

        private void Update()
        {
            if (_rudder == null)
            {
                return;
            }

            _rudder.SetValue(_hasDestination && !ReachedDestination ? RudderValueToDestination() : 0f);
        }

        private float RudderValueToDestination()
        {
            Vector3 forward = _shipTransform.forward;
            forward.y = 0f;
            float angle = Vector3.SignedAngle(forward, FlatOffsetToDestination(), Vector3.up);

            // E.g. 22.5 degrees over 45 gives 0.5, and 90 degrees clamps to 1.
            return Mathf.Clamp(angle / _fullRudderAngle, -1f, 1f);
        }

        private Vector3 FlatOffsetToDestination()
        {
            Vector3 offset = Destination - _shipTransform.position;
            offset.y = 0f;
            return offset;
        }
    }
}
