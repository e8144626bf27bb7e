/*
 * A captain skill whose Bonus is 0 before the skill is received and 4 after it, taken from the
 * stored damage reduction amount.
 */
namespace CaptainSkills
{
    public class Decrease_Shoals_Damage : CaptainSkill
    {
        #region Publics
        public float Bonus
        {
            get
            {
                if(!ReceivedState.Value)
                {
                    return 0f;
                }

                return _bonusLessDamage;
            }
        }
        #endregion

        #region Privates
        private float _bonusLessDamage = 4f;
        #endregion

        public Decrease_Shoals_Damage(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
