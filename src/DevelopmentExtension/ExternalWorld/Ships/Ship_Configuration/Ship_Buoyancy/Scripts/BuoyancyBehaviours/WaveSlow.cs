/*
 * Buoyancy behaviour holding inspector settings for a per-angle modifier and an optional clamp. It
 * caches the parent FloatingBody in Awake and returns early from Update while the game is paused.
 */
using UnityEngine;

namespace Ship.Buoyancy {
    public class WaveSlow : BuoyancyBehaviour {
        /// <summary>
        /// Min(0) stops the inspector from accepting a negative per-angle modifier.
        /// </summary>
        [SerializeField, Min (0)] public float ModPerAngle = 0.04f;
        [SerializeField] public bool ShouldClamp = true;
        [SerializeField]
        public float ClampValue = 0.7f;


        private FloatingBody _floatingBodyRef;

        private void Awake () {
            _floatingBodyRef = GetComponentInParent<FloatingBody> ();
        }

        private void Update () {
            if (MonoSingleton<GameTimeManager>.Me.GameIsPaused)
                return;
        }
    }
}
