/*
 * Roll takes the east quadrant as positive and the west as negative, and stores the scaled angle
 * from RollPitchBase unchanged.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class Roll : RollPitchBase
    {
        [SerializeField] 
        private float TestAngle;

        public override void SetQuadrantsTypes(ref QuadrantType quadrantTypePositive, ref QuadrantType quadrantTypeNegative)
        {
            quadrantTypePositive = QuadrantType.E;
            quadrantTypeNegative = QuadrantType.W;
        }

        public override void Apply(float angle)
        {
            SetValue(angle);
        }
    }
}
