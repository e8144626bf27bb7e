/*
 * A captain skill with no members of its own; it passes its parameters to the CaptainSkill base
 * constructor.
 */
using UnityEngine;

namespace CaptainSkills
{
    public class Expedition_Bargain_Bonus : CaptainSkill
    {
        #region Publics
        #endregion

        public Expedition_Bargain_Bonus(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
