/*
 * Stat with default behaviour and an empty critical check.
 */
namespace Stats
{
    public class Resilience : Stat
    {
        public Resilience(StatParams statParams) : base(statParams)
        {
        }

        public override void CheckIsCritical()
        {
        }
    }
}
