/*
 * Connects a ship's or fort's stats to gameplay effects. It watches every stat's state index, and
 * when a stat with configured states moves between bands it applies that band's effects to the
 * entity's crit chance, cannon reload factor and sail power. It also offers helpers that change
 * hull, guns or sails by an absolute or a max-relative amount and report the change as a fraction
 * of max, plus whole-percent readouts. Init must run before any other call, since it caches the
 * stats and components these use; OnDestroy releases the subscriptions and the static combat-end
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Combat.Naval;
using Ship;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Stats
{
    public class ShipStatsModifier : MonoBehaviour
    {
        protected EntityRefs _shipRefs;
        protected EntityStats _entityStats;
        protected WorkplacesRegistry _workplacesRegistry;
        protected ShipSails _shipSails;

        protected Stat _hull;
        protected Stat _guns;
        protected Stat _sails;

        /// <summary>
        /// Holds one state-index subscription per stat; all are disposed in OnDestroy.
        /// </summary>
        List<IDisposable> _disposables = new List<IDisposable>();

        private Workplace[] _cannons;

        private bool _crewMoraleWasZero;

        public virtual void Init(EntityRefs shipRefs)
        {
            // The static event is unsubscribed in OnDestroy; without that it would keep calling
            // this component after it is destroyed.
            CombatHandler.OnCombatEnd += OnCombatEnd;
            _shipRefs = shipRefs;
            _entityStats = shipRefs.Get<EntityStats>();
            _workplacesRegistry = shipRefs.Get<WorkplacesRegistry>();

            // Forts get no sails component, which leaves _shipSails null; the sails effect checks
            // for that.
            if (!(shipRefs is FortRefs))
            {
                _shipSails = shipRefs.Get<ShipSails>();
            }

            for (int i = 0; i < _entityStats.StatsCount; i++)
            {
                var stat = _entityStats.GetStat(i);
                // A ReactiveProperty emits its current value on subscribe, so each stat's current
                // state effects are applied once right here; this is why _entityStats and
                // _shipSails must already be set.
                stat.CurrentStatStateIndex.Subscribe(x => { OnStateChangedOnStat(stat); }).AddTo(_disposables);
            }

            _hull = _entityStats.GetStat(StatID.ShipHull);
            _guns = _entityStats.GetStat(StatID.ShipGuns);
            _sails = _entityStats.GetStat(StatID.Sailing);

            // Keeps the workplaces whose ID is one of the six left, six right or three bottom
            // cannon slots.
            _cannons = _workplacesRegistry.Workplaces.Where(t =>
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonLeft1 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonLeft2 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonLeft3 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonLeft4 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonLeft5 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonLeft6 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonRight1 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonRight2 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonRight3 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonRight4 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonRight5 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonRight6 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonBottom1 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonBottom2 ||
                t.WorkplaceParams.WorkplaceID == WorkplaceID.CannonBottom3).ToArray();
        }

        protected virtual void OnDestroy()
        {
            _disposables.DisposeAndClear();
            CombatHandler.OnCombatEnd -= OnCombatEnd;
        }

        void OnCombatEnd()
        {
        }

        protected virtual void OnStateChangedOnStat(Stat stat)
        {
            // Stats without configured states have no bands to read effects from, so they are
            // skipped.
            if (stat.StatParams.States == null || stat.StatParams.States.Length == 0)
            {
                return;
            }

            ApplyTransitionEffects(stat);
            ApplyStateEffects(stat);
        }


        void ApplyTransitionEffects(Stat stat)
        {
            // Subscribers run before Stat updates PrevStatStateIndex, so this reads the Down or Up
            // effect of the state being left.
            StateTransitionEffect transitionEffect =
                stat.LastTransitionDirection == StatState.StateTransitionDirection.Down
                    ? stat.StatParams.States[stat.PrevStatStateIndex].StateTransitionEffectDown
                    : stat.StatParams.States[stat.PrevStatStateIndex].StateTransitionEffectUp;

            switch (transitionEffect.EffectID)
            {
                default: return;
            }
        }

        void ApplyStateEffects(Stat stat)
        {
            if (stat.StatParams.States[stat.CurrentStatStateIndex.Value].StateEffects == null ||
                stat.StatParams.States[stat.CurrentStatStateIndex.Value].StateEffects.Length == 0)
            {
                return;
            }

            StateEffect stateEffect = null;
            for (int i = 0; i < stat.StatParams.States[stat.CurrentStatStateIndex.Value].StateEffects.Length; i++)
            {
                stateEffect = stat.StatParams.States[stat.CurrentStatStateIndex.Value].StateEffects[i];

                // A None entry ends the loop, so any effects listed after it are ignored.
                if (stateEffect.EffectID == StateEffectID.None)
                {
                    return;
                }

                // Effects set values instead of adding to them, so a later entry with the same ID
                // wins; IDs without a case do nothing here.
                switch (stateEffect.EffectID)
                {
                    case StateEffectID.CritChanceAdditional:
                        _entityStats.SetAdditionalCritChanceForEnemy(stateEffect.Value);
                        break;
                    case StateEffectID.ReloadTimeMultiplier:
                        _entityStats.CannonsReloadingTimeFactor.Value = stateEffect.Value;
                        break;
                    case StateEffectID.SailsPowerFactor:
                        if (_shipSails != null)
                        {
                            _shipSails.SetSailsHealthFactor(stateEffect.Value);
                        }

                        break;
                }
            }
        }


        public float ModifyHull(float v)
        {
            // Returns the absolute change actually applied over max: with max 200, value 50 and v
            // = -80 the hull clamps to 0, so the result is 50 / 200 = 0.25.
            return _hull.ModifyValue(v) / _hull.MaxValue;
        }

        public float ModifyGuns(float v)
        {
            return _guns.ModifyValue(v) / _guns.MaxValue;
        }

        public float ModifySails(float v)
        {
            return _sails.ModifyValue(v) / _sails.MaxValue;
        }

        public float ModifyHullRelativeValue(float v)
        {
            // v is a fraction of max: -0.1 with max 200 applies -20 and returns 0.1 if nothing is
            // clamped.
            return _hull.ModifyValue(v * _hull.MaxValue) / _hull.MaxValue;
        }

        public float ModifyGunsRelativeValue(float v)
        {
            return _guns.ModifyValue(v * _guns.MaxValue) / _guns.MaxValue;
        }

        public float ModifySailsRelativeValue(float v)
        {
            return _sails.ModifyValue(v * _sails.MaxValue) / _sails.MaxValue;
        }

        public int GetHullRelativeHp()
        {
            // Truncates to a whole percent, so 0.756 gives 75.
            return (int)(_hull.ValueNormalized.Value * 100);
        }

        public int GetSailsRelativeHp()
        {
            return (int)(_sails.ValueNormalized.Value * 100);
        }

        public int GetGunsRelativeHp()
        {
            return (int)(_guns.ValueNormalized.Value * 100);
        }
    }
}
