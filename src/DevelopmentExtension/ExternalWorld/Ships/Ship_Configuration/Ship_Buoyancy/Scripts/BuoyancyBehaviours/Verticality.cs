/*
 * Buoyancy behaviour that, on each unpaused frame, sets its target height to the higher of the
 * centre-quadrant water level and the average ground level.
 */
using Crest;
using UnityEngine;

namespace Ship.Buoyancy {
    public class Verticality : BuoyancyBehaviour {
        private FloatingBody _floatingBodyRef;
        private FloatingData _floatingDataRef;

        private void Awake () {
            _floatingBodyRef = GetComponentInParent<FloatingBody> ();
            _floatingDataRef = GetComponentInParent<FloatingData> ();

        }

        public void CalculateTargetYPosition () {
            // Taking the maximum keeps the target from going below the ground: water at 1.2 and
            // ground at 1.5 give 1.5.
            SetValue (Mathf.Max (_floatingDataRef.WorldAverageWaterLevelAt (QuadrantType.Center), _floatingDataRef.AverageGlobalGroundLevel));
        }

        private void Update () {
            // While there is no GameTimeManager instance or the game is paused, no new value is
            // set, so the last target stays.
            if (MonoSingleton<GameTimeManager>.Me == null || MonoSingleton<GameTimeManager>.Me.GameIsPaused)
                return;

            CalculateTargetYPosition ();

        }
    }
}
