/*
 * Stat built for the CrewFatigue ID, with an empty critical check.
 */
namespace Stats
{
    public class CrewFatigue : Stat
    {
        public CrewFatigue(StatParams statParams) : base(statParams)
        {
        }

        public override void CheckIsCritical()
        {
        }
    }
}
