/*
 * A captain skill that adds a flat 100 hull bonus once received; Bonus reads 0 before that, so
 * adding it has no effect until then.
 */
namespace CaptainSkills
{
    public class Hull_Bonus : CaptainSkill
    {
        private float _bonusHull = 100f;

        public float Bonus
        {
            get
            {
                if (!ReceivedState.Value)
                    return 0f;

                return _bonusHull;
            }
        }

        public Hull_Bonus(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
