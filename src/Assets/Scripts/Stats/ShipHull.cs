/*
 * Stat with AutoModifyFactor -1 and otherwise default behaviour.
 */
namespace Stats
{
    public class ShipHull : Stat
    {
        public override float AutoModifyFactor => -1;

        public ShipHull(StatParams statParams) : base(statParams)
        {
        }
    }
}
