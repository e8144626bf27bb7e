/*
 * A captain skill whose Bonus is 0 until it is received and then returns the stored stat bonus of
 * 1.
 */
namespace CaptainSkills
{
    public class Crew_Combat_Bonus : CaptainSkill
    {
        #region Publics
        public sbyte Bonus
        {
            get
            {
                if(!ReceivedState.Value)
                {
                    return 0;
                }

                return _bonusStat;
            }
        }
        #endregion

        #region Privates
        private sbyte _bonusStat = 1;
        #endregion

        public Crew_Combat_Bonus(CaptainSkillParams captainSkillParams) : base(captainSkillParams)
        {
        }
    }
}
