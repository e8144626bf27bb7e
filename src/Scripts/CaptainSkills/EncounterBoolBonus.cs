/*
 * A captain skill whose Bonus simply mirrors ReceivedState, true only once the skill is received.
 */
namespace CaptainSkills
{
    public class EncounterBoolBonus : CaptainSkill
    {
        #region Publics
        public bool Bonus
        {
            get
            {
                return ReceivedState.Value;
            }
        }
        #endregion

        public EncounterBoolBonus(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
