/*
 * Stat with AutoModifyFactor 1 that keeps its asset cast to StatParams_Morale, which is null when
 * the asset is another type.
 */
namespace Stats
{
    public class Morale : Stat
    {
        StatParams_Morale _moraleStatParams;
        public override float AutoModifyFactor => 1;

        public Morale(StatParams statParams) : base(statParams)
        {
            _moraleStatParams = statParams as StatParams_Morale;
        }

        public override void CheckIsCritical()
        {
        }
    }
}
