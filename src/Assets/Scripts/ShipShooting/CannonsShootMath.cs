using UnityEngine;

namespace ShipShooting.Math
{
    public static class CannonsShootMath
    {
        /// <summary>
        /// Solves the launch velocity that brings a shot of the given speed from origin to target under gravity
        /// (a positive acceleration pulling down). Returns the number of solutions: 0 when the target is out of
        /// reach, 1 or 2 otherwise. The time of flight is the low arc's.
        /// </summary>
        public static int SolveBallisticArc(Vector3 origin, float speed, Vector3 target, float gravity,
            out Vector3 lowArc, out Vector3 highArc, out float timeOfFlight)
        {
            lowArc = Vector3.zero;
            highArc = Vector3.zero;
            timeOfFlight = 0f;

            if (speed <= 0f || gravity <= 0f)
            {
                return 0;
            }

            Vector3 diff = target - origin;
            Vector3 groundDiff = new Vector3(diff.x, 0f, diff.z);
            float groundDistance = groundDiff.magnitude;
            float height = diff.y;

            float speed2 = speed * speed;
            float root = speed2 * speed2 - gravity * (gravity * groundDistance * groundDistance + 2f * height * speed2);
            if (root < 0f)
            {
                return 0;
            }

            root = Mathf.Sqrt(root);
            float lowAngle = Mathf.Atan2(speed2 - root, gravity * groundDistance);
            float highAngle = Mathf.Atan2(speed2 + root, gravity * groundDistance);
            Vector3 groundDirection = groundDistance > 0f ? groundDiff / groundDistance : Vector3.zero;

            lowArc = LaunchVelocity(groundDirection, lowAngle, speed);
            highArc = LaunchVelocity(groundDirection, highAngle, speed);
            timeOfFlight = TimeOfFlight(lowArc, groundDistance, height, gravity);

            return Mathf.Approximately(lowAngle, highAngle) ? 1 : 2;
        }

        /// <summary>
        /// Where a target moving at a steady velocity will be when a shot fired now reaches it. The time of flight
        /// to its present position is lengthened or shortened by the change of range that its own move makes.
        /// </summary>
        public static Vector3 ApproximateTargetPositionBallisticSimple(Vector3 origin, float speed, float timeOfFlight,
            Vector3 target, Vector3 targetVelocity)
        {
            Vector3 predicted = target + targetVelocity * timeOfFlight;
            if (speed <= 0f)
            {
                return predicted;
            }

            float rangeChange = GroundDistance(origin, predicted) - GroundDistance(origin, target);
            float correctedTime = Mathf.Max(0f, timeOfFlight + rangeChange / speed);

            return target + targetVelocity * correctedTime;
        }

        private static Vector3 LaunchVelocity(Vector3 groundDirection, float angle, float speed)
        {
            return groundDirection * (Mathf.Cos(angle) * speed) + Vector3.up * (Mathf.Sin(angle) * speed);
        }

        private static float TimeOfFlight(Vector3 velocity, float groundDistance, float height, float gravity)
        {
            float groundSpeed = new Vector2(velocity.x, velocity.z).magnitude;
            if (groundSpeed > 0.0001f)
            {
                return groundDistance / groundSpeed;
            }

            float discriminant = Mathf.Max(0f, velocity.y * velocity.y - 2f * gravity * height);
            return (velocity.y - Mathf.Sqrt(discriminant)) / gravity;
        }

        private static float GroundDistance(Vector3 a, Vector3 b)
        {
            return new Vector2(b.x - a.x, b.z - a.z).magnitude;
        }
    }
}
