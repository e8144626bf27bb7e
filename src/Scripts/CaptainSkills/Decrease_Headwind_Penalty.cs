/*
 * A captain skill giving a headwind penalty multiplier. It is the neutral 1 before the skill is
 * received and 0.75 after, for example cutting a 4 penalty to 3.
 */
namespace CaptainSkills
{
    public class Decrease_Headwind_Penalty : CaptainSkill
    {
        #region Publics
        public float Bonus
        {
            get
            {
                if(!ReceivedState.Value)
                {
                    return 1f;
                }

                return _bonusPenaltyFactor;
            }
        }
        #endregion

        #region Privates
        private float _bonusPenaltyFactor = 0.75f;
        #endregion

        public Decrease_Headwind_Penalty(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
