/*
 * Builds a fort's stats from its parameter asset and loads the saved hull and gun values. It then
 * keeps IsAlive true while the hull's normalized value is above zero. SetStatParams only affects
 * stats built by a later Init.
 */
using Ship;
using UniRx;

namespace Stats
{
    public class FortStats : EntityStats
    {
        public override void Init(EntityRefs shipRefs, SaveSystem.ShipData shipData)
        {
            _entityRefs = shipRefs;
            
            _stats = new Stat[_shipStatsParams.StatsParams.Length];

            for (var i = 0; i < _stats.Length; i++)
            {
                var stat = _shipStatsParams.StatsParams[i].CreateStat();
                _stats[i] = stat as Stat;
            }
            
            GetStat(StatID.ShipHull).LoadStatValue(shipData.ShipStatHull.Value);
            GetStat(StatID.ShipGuns).LoadStatValue(shipData.ShipStatGuns.Value);
            
            _shipHull = GetStat(StatID.ShipHull);

            _shipHull.ValueNormalized
                .Subscribe(UpdateShipAliveState)
                .AddTo(this);
        }

        public void SetStatParams(EnemyShipStatsParams statsParams)
        {
            _shipStatsParams = statsParams;
        }

        /// <summary>
        /// Ignores the pushed value and reads the hull's current normalized value instead.
        /// </summary>
        private void UpdateShipAliveState(float v)
            => IsAlive.Value = _shipHull.ValueNormalized.Value > 0;
    }
}
