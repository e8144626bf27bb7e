/*
 * A captain skill whose AccuracyDebuff reads ReceivedState on every access, so the value follows
 * the skill's state without caching.
 */
namespace CaptainSkills
{
    public class BetterOrder_FastReloading : CaptainSkill
    {
        #region Publics
        public int AccuracyDebuff
        {
            get
            {
                // The value is -4 while the skill has not been received and 0 once it has.
                if (!ReceivedState.Value)
                {
                    return -4;
                }

                return 0;
            }
        }
        #endregion

        #region Privates
        #endregion

        public BetterOrder_FastReloading(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
