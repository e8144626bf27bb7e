/*
 * Pitch takes the south quadrant as positive and the north as negative, and stores the scaled
 * angle from RollPitchBase unchanged.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class Pitch : RollPitchBase
    {
        public override void SetQuadrantsTypes(ref QuadrantType quadrantTypePositive, ref QuadrantType quadrantTypeNegative)
        {
            quadrantTypePositive = QuadrantType.S;
            quadrantTypeNegative = QuadrantType.N;
        }

        public override void Apply(float angle)
        {
            SetValue(angle);
        }
    }
}
