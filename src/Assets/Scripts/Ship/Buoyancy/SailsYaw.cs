/*
 * Finds ShipSails above it on Awake and holds a GroundSlow reference, a non-negative turn speed
 * and a yaw total. Each frame it reads GameTimeManager's pause flag, so that manager must exist.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class SailsYaw : BuoyancyBehaviour
    {
        private ShipSails _shipSails;
        
        [SerializeField]
        private GroundSlow _groundSlow;
        
        [Min(0)]
        public float TurnSpeed = 1;

        private float _totalYaw;
        
        private void Awake()
        {
            _shipSails = GetComponentInParent<ShipSails>();
        }
        
        private void Update()
        {
            if (MonoSingleton<GameTimeManager>.Me.GameIsPaused)
            {
                return;
            }
        }
    }
}
