/*
 * A captain skill giving a damage multiplier. It is the neutral 1 until the skill is received and
 * 1.5 afterwards, for example turning 10 into 15.
 */
namespace CaptainSkills
{
    public class DamageBonus_RoundShot : CaptainSkill
    {
        #region Publics
        public float BonusDamageFactor
        {
            get
            {
                if (!ReceivedState.Value)
                {
                    return 1f;
                }

                return _bonusDamageFactor;
            }
        }
        #endregion

        #region Privates
        private float _bonusDamageFactor = 1.5f;
        #endregion

        public DamageBonus_RoundShot(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
