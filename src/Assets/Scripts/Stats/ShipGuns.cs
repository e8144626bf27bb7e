/*
 * Stat with AutoModifyFactor -1, built from a params asset.
 */
namespace Stats
{
    public class ShipGuns : Stat
    {
        public override float AutoModifyFactor => -1;

        public ShipGuns(StatParams_Base statParams) : base(statParams)
        {
        }
    }
}
