/*
 * Ship stats that accept an enemy parameter asset, replacing the serialized one.
 */
namespace Stats
{
    public class NPCShipStats : ShipStats
    {
        public void SetStatParams(EnemyShipStatsParams statsParams)
        {
            _shipStatsParams = statsParams;
        }
    }
}
