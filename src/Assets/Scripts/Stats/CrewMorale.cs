/*
 * Stat built for its stat ID, with an empty critical check.
 */
namespace Stats
{
    public class CrewMorale : Stat
    {
        public CrewMorale(StatParams statParams) : base(statParams)
        {
        }

        public override void CheckIsCritical()
        {
        }
    }
}
