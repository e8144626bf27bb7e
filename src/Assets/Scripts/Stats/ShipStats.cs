/*
 * Builds a ship's runtime stats from its params asset, loads hull, guns and sailing from saved
 * ship data, and keeps IsAlive true only while the hull's normalized value is above zero. Ships
 * other than the player's have those three loaded values scaled by the EmpiresFury tier.
 * SecondInit is an empty hook that subclasses use for setup run after the stats exist.
 */
using System;
using System.Collections.Generic;
using Empire;
using Sailors;
using SaveSystem;
using Ship;
using UniRx;
using UnityEngine;

namespace Stats
{
    public class ShipStats : EntityStats
    {
        protected WorkersRegistry _workersRegistry;

        protected float _statsBonusFromEmpiresFuryTier = 0.1f;

        private float _singleSailorMaxMorale;

        private Dictionary<Sailor, List<IDisposable>> _sailorsDisposables = new Dictionary<Sailor, List<IDisposable>>();

        public override void Init(EntityRefs shipRefs, ShipData shipData)
        {
            _entityRefs = shipRefs;
            _workersRegistry = shipRefs.Get<WorkersRegistry>();

            float multiplier = 1;

            if (!(this is PlayerShipStats))
            {
                EmpiresFury empiresFury = FindObjectOfType<EmpiresFury>();
                // Each tier adds 10 percent: at tier 3 the multiplier is 1.3, so a saved hull of
                // 200 loads as 260 before being clamped to the hull's max.
                multiplier = 1 + _statsBonusFromEmpiresFuryTier * empiresFury.CurrentTierModified;
            }

            // Stats follow the asset's order; the hull, guns and sailing lookups below need each
            // of those IDs to be present.
            _stats = new Stat[_shipStatsParams.StatsParams.Length];

            for (int i = 0; i < _stats.Length; i++)
            {
                var newStat = _shipStatsParams.StatsParams[i].CreateStat();
                _stats[i] = newStat as Stat;
            }

            GetStat(StatID.ShipHull).LoadStatValue(shipData.ShipStatHull.Value * multiplier);
            GetStat(StatID.ShipGuns).LoadStatValue(shipData.ShipStatGuns.Value * multiplier);
            GetStat(StatID.Sailing).LoadStatValue(shipData.ShipStatSailing.Value * multiplier);

            _shipHull = GetStat(StatID.ShipHull);

            _shipHull.ValueNormalized.Subscribe(UpdateShipAliveState).AddTo(this);
        }

        public virtual void SecondInit()
        {
        }

        private void UpdateShipAliveState(float v)
        {
            IsAlive.Value = _shipHull.ValueNormalized.Value > 0;
        }
    }
}
