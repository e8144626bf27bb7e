/*
 * A captain skill whose Bonus is a repair multiplier: 1 until the skill is received, which leaves
 * values unchanged, then 1.5, so 10 repair becomes 15.
 */
namespace CaptainSkills
{
    public class Repair_Efficiency_Bonus : CaptainSkill
    {
        private float _bonusRepair = 1.5f;

        public float Bonus
        {
            get
            {
                if (!ReceivedState.Value)
                    return 1f;

                return _bonusRepair;
            }
        }

        public Repair_Efficiency_Bonus(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
