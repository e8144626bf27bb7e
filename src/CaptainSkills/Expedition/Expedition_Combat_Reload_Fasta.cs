/*
 * A captain skill with no members of its own; it only passes its parameters to the CaptainSkill
 * base constructor.
 */
namespace CaptainSkills
{
    public class Expedition_Combat_Reload_Fasta : CaptainSkill
    {
        #region Publics
        #endregion

        public Expedition_Combat_Reload_Fasta(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
