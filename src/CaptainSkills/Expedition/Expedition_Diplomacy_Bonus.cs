/*
 * A captain skill with no members of its own; it passes its parameters straight to the
 * CaptainSkill base constructor.
 */
namespace CaptainSkills
{
    public class Expedition_Diplomacy_Bonus : CaptainSkill
    {
        #region Publics
        #endregion

        public Expedition_Diplomacy_Bonus(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
