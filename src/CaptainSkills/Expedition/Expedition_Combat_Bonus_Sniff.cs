/*
 * A captain skill with no members of its own; it only passes its parameters to the CaptainSkill
 * base constructor.
 */
namespace CaptainSkills
{
    public class Expedition_Combat_Bonus_Sniff : CaptainSkill
    {
        #region Publics
        #endregion

        public Expedition_Combat_Bonus_Sniff(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
