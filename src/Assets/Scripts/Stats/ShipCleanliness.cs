/*
 * Stat with an AutoModifyFactor of -1 and an empty critical check.
 */
namespace Stats
{
    public class ShipCleanliness : Stat
    {
        public override float AutoModifyFactor => -1;

        public ShipCleanliness(StatParams statParams) : base(statParams)
        {
        }

        public override void CheckIsCritical()
        {
        }
    }
}
