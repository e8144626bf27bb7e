/*
 * Stat with an AutoModifyFactor of -1 and an empty critical check.
 */
namespace Stats
{
    public class Health : Stat
    {
        public override float AutoModifyFactor => -1;

        public Health(StatParams statParams) : base(statParams)
        {
        }

        public override void CheckIsCritical()
        {
        }
    }
}
