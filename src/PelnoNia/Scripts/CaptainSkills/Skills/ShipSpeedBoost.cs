/*
 * A captain skill that grants 5 extra ship speed once received; BonusShipSpeed reads 0 until then,
 * so adding it changes nothing before that.
 */
namespace CaptainSkills
{
    public class Ship_Speed_Boost : CaptainSkill
    {
        private float _bonusShipSpeed = 5f;

        public float BonusShipSpeed
        {
            get
            {
                if (!ReceivedState.Value)
                    return 0f;

                return _bonusShipSpeed;
            }
        }
        public Ship_Speed_Boost(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
