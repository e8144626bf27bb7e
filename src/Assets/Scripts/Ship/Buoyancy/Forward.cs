/*
 * Buoyancy behaviour that finds the FloatingBody above it on Awake and, on every unpaused frame,
 * sets the X and Z of its movement total to zero.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class Forward : BuoyancyBehaviour
    {
        [Range(0.0f, 1.0f)]
        public float BounceSensitivity = .33f;

        private FloatingBody _floatingBodyRef;

        private Vector3 _startPoint = Vector3.zero;
        private Vector3 _totalMovement = Vector3.zero;


        private void Awake()
        {
            _floatingBodyRef = GetComponentInParent<FloatingBody>();
        }

        public void Update()
        {
            Movement();
        }

        private void Movement()
        {
            // Requires a GameTimeManager instance; there is no null check here.
            if (MonoSingleton<GameTimeManager>.Me.GameIsPaused)
            {
                return;
            }

            _totalMovement.x = 0.0f;
            _totalMovement.z = 0.0f;
        }
    }
}
