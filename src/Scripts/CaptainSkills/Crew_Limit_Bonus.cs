/*
 * A captain skill whose Bonus is 0 until it is received and then returns 10 from the stored sailor
 * limit bonus.
 */
namespace CaptainSkills
{
    public class Crew_Limit_Bonus : CaptainSkill
    {
        #region Publics
        public int Bonus
        {
            get
            {
                if (!ReceivedState.Value)
                {
                    return 0;
                }

                return _bonusMaxSailors;
            }
        }
        #endregion

        #region Privates
        private int _bonusMaxSailors = 10;
        #endregion

        public Crew_Limit_Bonus(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
