/*
 * A captain skill exposing a crit chance value that switches on ReceivedState each time it is
 * read.
 */
namespace CaptainSkills
{
    public class BetterOrder_MakeEveryShotCount : CaptainSkill
    {
        #region Publics
        public float CritChanceBonus
        {
            get
            {
                // An unreceived skill yields 0.4 and a received one 0.55, so receiving adds 0.15
                // to the returned chance.
                if (!ReceivedState.Value)
                {
                    return 0.4f;
                }

                return 0.55f;
            }
        }
        #endregion

        #region Privates
        #endregion

        public BetterOrder_MakeEveryShotCount(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
