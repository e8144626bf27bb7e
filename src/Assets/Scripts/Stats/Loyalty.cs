/*
 * Stat with AutoModifyFactor 1 that keeps its asset cast to StatParams_Loyalty, which is null when
 * the asset is another type.
 */
namespace Stats
{
    public class Loyalty : Stat
    {
        StatParams_Loyalty _loyaltyStatParams;

        public override float AutoModifyFactor => 1;

        public Loyalty(StatParams statParams) : base(statParams)
        {
            _loyaltyStatParams = statParams as StatParams_Loyalty;
        }

        public override void CheckIsCritical()
        {
        }
    }
}
