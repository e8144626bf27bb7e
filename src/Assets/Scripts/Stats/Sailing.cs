/*
 * Stat with AutoModifyFactor -1, built from a params asset.
 */
namespace Stats
{
    public class Sailing : Stat
    {
        public override float AutoModifyFactor => -1;

        public Sailing(StatParams_Base statParams) : base(statParams)
        {
        }
    }
}
