/*
 * Applies the passage of game time to every non-captain sailor registered on the ship. Each batch
 * of minutes moves dying sailors toward death and heals those in the infirmary. For everyone else,
 * it changes health, morale, experience and loyalty by rates from the ship's ration and working
 * modes. Each game day, sailors whose current morale state carries a loyalty effect gain or lose
 * loyalty, and then a mutiny check runs. Rations, working modes, the day handler and stat state
 * relays are set up only for a player ship, so on other ships the minute handler returns at once.
 */
using System;
using System.Collections.Generic;
using Game;
using Rations;
using Sailors;
using Ship;
using Traits;
using UniRx;
using UnityEngine;
using WorkingMode;
using Workplaces;

namespace Stats
{
    public class SailorStatsModifier : MonoBehaviour
    {
        /// <summary>
        /// Minutes a critical sailor may spend dying. SailorStats counts CurrentDyingTime down from
        /// this value and shows the remaining share.
        /// </summary>
        public static int DyingTime { get; private set; } = 2880; // 2 * 1440
        /// <summary>
        /// Minutes a full heal takes: each minute in the infirmary adds MaxValue / HealingTime
        /// health, e.g. 100 / 5760 for a 100-point stat.
        /// </summary>
        public static int HealingTime { get; private set; } = 5760; // 4 * 1440

        [SerializeField] private WorkplacesExpData _workplacesExpData;

        protected SailorStatsRegistry _sailorStatsRegistry;
        protected RationOnShip _rationOnShip;
        protected WorkingModeOnShip _workingModeOnShip;
        protected PlayerMutiny _playerMutiny;
        
        private List<IDisposable> _disposables = new List<IDisposable>();

        private EntityRefs _shipRefs;
        
        public event Action<Sailor, Stat> OnStatChangedState = (a, b) => { };

        /// <summary>
        /// State subscriptions are made only for sailors already in the registry when this runs.
        /// </summary>
        public virtual void Init(EntityRefs shipRefs)
        {
            _shipRefs = shipRefs;
            
            _workplacesExpData.WorkplacesToDictionary();
            _sailorStatsRegistry = shipRefs.Get<SailorStatsRegistry>();
            
            if (shipRefs is PlayerShipRefs playerShipRefs)
            {
                _rationOnShip = playerShipRefs.Get<RationOnShip>();
                _workingModeOnShip = playerShipRefs.Get<WorkingModeOnShip>();
                _playerMutiny = playerShipRefs.Get<PlayerMutiny>();

                for (int i = _sailorStatsRegistry.SailorStatsCount - 1; i >= 0; i--)
                {
                    var sailorStats = _sailorStatsRegistry.GetSailorStats(i);

                    if (sailorStats.Sailor.SailorRankID == SailorRankID.Captain)
                        continue;
                    
                    for (int j = 0; j < sailorStats.StatsCount; j++)
                    {
                        var stat = sailorStats.GetStat(j);

                        // Each stat's state index change is relayed, together with its sailor,
                        // through OnStatChangedState.
                        stat.CurrentStatStateIndex
                            .Subscribe(x => OnStateChangedOnStat(sailorStats.Sailor, stat))
                            .AddTo(_disposables);
                    }
                }
                
                GameTime.OnDayPassed += OnDayPassed;
            }

            GameTimeManager.OnMinutesPassed += OnMinutesPassed;
        }
        
        /// <summary>
        /// Unsubscribes the day handler only for a player ship, matching where Init subscribed it.
        /// </summary>
        protected void OnDestroy()
        {
            _disposables.DisposeAndClear();

            if (_shipRefs is PlayerShipRefs)
            {
                GameTime.OnDayPassed -= OnDayPassed;
            }
            
            GameTimeManager.OnMinutesPassed -= OnMinutesPassed;
        }

        protected virtual void OnStateChangedOnStat(Sailor sailor, Stat stat)
        {
            // Stats without configured states are not reported.
            if (stat.StatParams.States == null || stat.StatParams.States.Length == 0)
                return;

            OnStatChangedState(sailor, stat);
        }

        protected virtual void OnMinutesPassed(int minutesPassed)
        {
            // Both components exist only on a player ship, so other ships skip all per-minute
            // updates.
            if (_rationOnShip == null || _workingModeOnShip == null)
                return;
            
            var healthPerMinute =
                _rationOnShip.CurrentRationModeParams.Value.SailorHealthPerMinute +
                _workingModeOnShip.CurrentWorkingModeParams.Value.SailorHealthPerMinute;
            
            var moralePerMinute = _rationOnShip.MoralePerMinute + _workingModeOnShip.CurrentWorkingModeParams.Value.SailorMoralePerMinute;
            var expPerMinute = _workingModeOnShip.CurrentWorkingModeParams.Value.SailorExpPerMinute;
            
            // Iterating from the end keeps indices valid if the current sailor leaves the registry
            // while its stats change.
            for (int i = _sailorStatsRegistry.SailorStatsCount - 1; i >= 0; i--)
            {
                var sailorStats = _sailorStatsRegistry.GetSailorStats(i);

                if (sailorStats.Sailor.SailorRankID == SailorRankID.Captain)
                    continue;

                // For a dying sailor, only the countdown advances; no other stat changes.
                if (sailorStats.CurrentInfirmaryState.Value == InfirmaryState.Dying)
                {
                    sailorStats.UpdateDyingTimer(minutesPassed);
                    continue;
                }
                
                if (sailorStats.CurrentInfirmaryState.Value == InfirmaryState.Healing)
                {
                    // Adds health in proportion to elapsed minutes, so a stat at 0 reaches max
                    // after HealingTime minutes. The timer then mirrors normalized health.
                    sailorStats.ModifyStatValue(StatID.Health, minutesPassed * (sailorStats.Health.MaxValue / HealingTime));
                    sailorStats.CurrentInfirmaryStateTimer.Value = sailorStats.Health.ValueNormalized.Value;
                    continue;
                }

                // The BetterRations skill doubles the health, morale and experience change, but
                // not the loyalty bonus.
                var hpBooster = SkillsAchieved(sailorStats, SkillID.BetterRations) ? 2 : 1;

                sailorStats.ModifyStatValue(StatID.Health, hpBooster * healthPerMinute * minutesPassed);
                sailorStats.ModifyStatValue(StatID.Morale, hpBooster * (sailorStats.BonusMoralePerMinute + moralePerMinute) * minutesPassed);

                // Sailors with no specialization earn experience; Soldier and Pathfinder
                // specialists do not.
                if (sailorStats.SailorSpecializationParams.Value == null ||
                    (sailorStats.SailorSpecializationParams.Value.SpecializationID != SailorSpecializationID.Soldier
                     && sailorStats.SailorSpecializationParams.Value.SpecializationID != SailorSpecializationID.Pathfinder)
                    )
                {
                    sailorStats.AddExp(hpBooster * expPerMinute * minutesPassed);
                }

                sailorStats.ModifyStatValue(StatID.Loyalty, sailorStats.BonusLoyaltyPerMinute * minutesPassed);
            }
        }

        protected void OnDayPassed()
        {
            // Ink game mode has no daily effects, including the mutiny check.
            if (MonoSingleton<GameMode>.Me.GameModeID == GameModeID.Ink)
                return;

            for (int i = _sailorStatsRegistry.SailorStatsCount - 1; i >= 0; i--)
            {
                var sailorStats = _sailorStatsRegistry.GetSailorStats(i);

                if (sailorStats.Sailor.SailorRankID == SailorRankID.Captain)
                    continue;

                // Skips sailors whose current morale state has no effects.
                if (sailorStats.Morale.StatParams.States == null
                    || sailorStats.Morale.StatParams.States.Length == 0
                    || sailorStats.Morale.StatParams.States[sailorStats.Morale.CurrentStatStateIndex.Value].StateEffects == null
                    || sailorStats.Morale.StatParams.States[sailorStats.Morale.CurrentStatStateIndex.Value].StateEffects.Length == 0)
                    continue;
                    
                for (int j = 0; j < sailorStats.Morale.StatParams.States[sailorStats.Morale.CurrentStatStateIndex.Value].StateEffects.Length; j++)
                {
                    var stateEffect = sailorStats.Morale.StatParams.States[sailorStats.Morale.CurrentStatStateIndex.Value].StateEffects[j];

                    if (stateEffect.EffectID == StateEffectID.None)
                        continue;

                    if (stateEffect.EffectID == StateEffectID.LoyaltyChangePerDay)
                    {
                        // The daily loyalty change is the trait bonus plus the state's value,
                        // unless the sailor has the PersonalGift skill. E.g. bonus 1 and state
                        // value -2 give -1, or +1 with the skill.
                        var dailyChangeValue = sailorStats.Sailor.SailorTraits.TraitsBonuses[TraitEffectID.LoyaltyChangePerDay];
                        
                        if (!SkillsAchieved(sailorStats, SkillID.PersonalGift))
                            dailyChangeValue += (sbyte) stateEffect.Value;
                        
                        sailorStats.ModifyStatValue(StatID.Loyalty, dailyChangeValue);
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            // Mutiny is checked once a day, after all loyalty changes are applied.
            if (_playerMutiny)
            {
                _playerMutiny.TryToMutiny();
            }
        }

        protected bool SkillsAchieved(SailorStats sailorStats, SkillID skillID)
        {
            return sailorStats.SkillsAchieved.Contains(skillID);
        }
    }
}
