/*
 * Finds ShipSails above it on Awake and holds a maximum angle setting; each frame it reads
 * GameTimeManager's pause flag, so that manager must exist.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class SailsRoll : BuoyancyBehaviour
    {
        [SerializeField]
        private float _maxAngle;
        
        private ShipSails _shipSailsRef;


        private void Awake()
        {
            _shipSailsRef = GetComponentInParent<ShipSails>();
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
