/*
 * A captain skill that exposes ship and turn speed bonuses. Both bonuses are zero until the skill
 * is received, and they are read live from ReceivedState.
 */
namespace CaptainSkills
{
    public class BetterOrder_Maneuver : CaptainSkill
    {
        #region Publics
        public float BonusShipSpeed
        {
            get
            {
                if (!ReceivedState.Value)
                {
                    return 0f;
                }

                return _bonusShipSpeed;
            }
        }

        public float BonusTurnSpeed
        {
            get
            {
                if (!ReceivedState.Value)
                {
                    return 0f;
                }

                return _bonusTurnSpeed;
            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// The flat amounts returned once the skill is received; before that both getters return 0
        /// regardless of these values.
        /// </summary>
        private float _bonusShipSpeed = 3f;
        private float _bonusTurnSpeed = 3f;
        #endregion

        public BetterOrder_Maneuver(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
