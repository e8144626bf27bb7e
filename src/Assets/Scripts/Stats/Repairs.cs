/*
 * Stat with AutoModifyFactor -1, built from a params asset.
 */
namespace Stats
{
    public class Repairs : Stat
    {
        public override float AutoModifyFactor => -1;

        public Repairs(StatParams_Base statParams) : base(statParams)
        {
        }
    }
}
