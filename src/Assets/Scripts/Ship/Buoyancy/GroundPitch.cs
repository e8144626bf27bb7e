/*
 * Each unpaused frame, takes the difference between the highest ground under the north and south
 * quadrants, divides it by the ship length and turns it into an angle.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class GroundPitch : BuoyancyBehaviour
    {
        private FloatingData _floatingDataRef;

        [SerializeField, Min(.1f)] 
        private float _shipLength;

        [SerializeField, Range(0f, 1f)]
        private float _equilibrium;


        private void Awake()
        {
            _floatingDataRef = GetComponentInParent<FloatingData>();
        }

        private void Update()
        {
            if (MonoSingleton<GameTimeManager>.Me.GameIsPaused)
            {
                return;
            }
            
            var diffMax = _floatingDataRef.MaxGroundLevelAt(QuadrantType.N).Clamp(default) - _floatingDataRef.MaxGroundLevelAt(QuadrantType.S).Clamp(default);
            // Equal heights give acos(0) = 90°, so 0°; a difference equal to the length gives
            // −90°.
            float groundAngle = Mathf.Acos(Mathf.Clamp(diffMax / _shipLength, -1f, 1f));
            groundAngle = 90f / 90 * groundAngle * Mathf.Rad2Deg - 90;
        }
    }
}
