/*
 * A captain skill whose Decrease reads ReceivedState: it returns 0 until the skill is received and
 * -1 afterwards.
 */
using UnityEngine;

namespace CaptainSkills
{
    public class Decrease_Hunters_Level : CaptainSkill
    {
        #region Publics
        public int Decrease
        {
            get
            {
                if (!ReceivedState.Value)
                {
                    return 0;
                }

                return -1;
            }
        }

        public Decrease_Hunters_Level(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
        #endregion

        #region Privates
        #endregion
    }
}
