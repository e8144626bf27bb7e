using Crest;
using UnityEngine;

namespace Ship.Buoyancy {
    public class WaveYaw : BuoyancyBehaviour {
        public float Speed = 6f;

        // Start rotation when the difference between NE and NW water level is larger than this value.
        [Tooltip ("Start rotation when the difference between NE and NW water level is larger than this value.")]
        public float Epsilon = 0.3f;
        public bool ShouldClamp = true;
        public float ClampValue = 6f;

        private FloatingData _floatingData;
        /// <summary>
        /// This is a running total that is never reset here. Each frame adds to it.
        /// </summary>
        private float _yaw;

        private void Awake () {
            _floatingData = GetComponentInParent<FloatingData> ();
        }

        private void Update () {
            if (MonoSingleton<GameTimeManager>.Me.GameIsPaused)
                return;
            Yaw ();
        }

        private void Yaw () {
            float x = _floatingData.WorldAverageWaterLevelAt (QuadrantType.NW);

            // get the height of the water on the opposite side of the boat
            float y = _floatingData.WorldAverageWaterLevelAt (QuadrantType.NE);

            // set to 0 if equal heights
            float direction = 0;

            // Below Epsilon, direction stays 0, so the yaw change is 0 even though mod is
            // negative.
            if ((Mathf.Abs (x - y)) > Epsilon) { direction = 1; }

            // A higher NE side reverses the turn. When direction is 0 it stays 0.
            if (y > x) {
                direction = direction * -1;
            }

            // Example: NW 1.0, NE 0.5, Epsilon 0.3 gives mod 0.2 and a change of 6 × 0.2 = 1.2 per
            // second.
            float mod = Mathf.Abs (x - y) - Epsilon;

            if (ShouldClamp) {
                // mod is at least 0 whenever direction is non-zero, so in effect only the upper
                // bound limits the rate, to Speed × ClampValue = 36 per second.
                mod = Mathf.Clamp (mod, -ClampValue, ClampValue);
            }

            float yawModification = Speed * mod * direction;

            _yaw += yawModification * Time.deltaTime;
            SetValue (_yaw);
        }
    }
}
