/*
 * Tracks one sailor's stats, experience, level, skills, specialization and infirmary state, and
 * reports changes through reactive properties and static events. Init creates one Stat per entry
 * of the parameter asset and caches Health, Morale and Loyalty. It also subscribes to attribute
 * and stat streams so the tooltip is rebuilt on each change. Every stat change goes through
 * ModifyStatValue: a health change runs CheckHealth, which updates the condition flags, starts the
 * dying countdown or triggers death, and a loyalty change reports crossing the 11 threshold.
 * SailorStatsModifier drives the timed changes.
 */
using System;
using Game;
using Sailors;
using Traits;
using TrueSync;
using UniRx;
using UnityEngine;

namespace Stats
{
    public class SailorStats: MonoBehaviour
    {
        public Sailor Sailor { get; private set; }
        
        [field: Header("Public fields")]
        public ReactiveProperty<float> CurrentExp { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<ushort> CurrentLevel { get; private set; } = new ReactiveProperty<ushort>();
        public ReactiveProperty<ushort> SkillPointsAvailable { get; private set; } = new ReactiveProperty<ushort>();
        public ReactiveCollection<SkillID> SkillsAchieved { get; private set; } = new ReactiveCollection<SkillID>();
        public ReactiveProperty<SpecializationParams> SailorSpecializationParams { get; private set; } = new ReactiveProperty<SpecializationParams>();
        public ReactiveProperty<bool> InCondition { get; private set; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> InConditionWarning { get; private set; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<float> CurrentInfirmaryStateTimer { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<InfirmaryState> CurrentInfirmaryState { get; private set; } = new ReactiveProperty<InfirmaryState>();
        
        [SerializeField] private SailorStatsParams _sailorStatsParams;
 
        public int StatsCount => _stats.Length;

        public Stat GetStat(int id) => _stats[id];
        /// <summary>
        /// Linear search that returns null when no stat has the ID, so Init's Health, Morale and
        /// Loyalty lookups need those IDs in the asset.
        /// </summary>
        public Stat GetStat(StatID id)
        {
            foreach (var stat in _stats)
            {
                if (stat.StatParamsBase.StatID == id)
                    return stat;
            }

            return null;
        }

        public Stat Health { get; private set; }
        public Stat Morale { get; private set; }
        public Stat Loyalty { get; private set; }

        public float NextExpBar { get; private set; }
        /// <summary>
        /// Levels holds one experience threshold per level index, so the sailor is at max once the
        /// level equals the array length, e.g. level 3 with three thresholds.
        /// </summary>
        public bool IsMaxLevelReached => CurrentLevel.Value >= _sailorExpLevels.Levels.Length;
        
        /// <summary>
        /// Minutes left before a dying sailor is killed. It is set to DyingTime when dying starts
        /// and reset to 0 when healing starts.
        /// </summary>
        public int CurrentDyingTime { get; set; }
        
        public bool IsAlive => _isAlive;
        
        public float BonusMoralePerMinute { get; private set; }
        public float BonusLoyaltyPerMinute { get; private set; }

        private Stat[] _stats;
        private SailorExpLevels _sailorExpLevels;
        private SailorSpecializationsData _specializationsData;
        
        private bool _isAlive;
        
        public static event Action OnSomeSailorGetSkill = () => { };

        /// <summary>
        /// Must run before any other method, since they all read the cached stats and references
        /// set here. Each subscription below rebuilds the whole tooltip.
        /// </summary>
        public void Init(Sailor sailor, SailorExpLevels sailorExpLevels, SailorSpecializationsData specializationsData)
        {
            Sailor = sailor;
            _sailorExpLevels = sailorExpLevels;
            _specializationsData = specializationsData;
            
            _stats = new Stat[_sailorStatsParams.StatsParams.Length];

            for (var i = 0; i < _stats.Length; i++)
            {
                var stat = _sailorStatsParams.StatsParams[i].CreateStat();
                _stats[i] = stat as Stat;
            }

            Health = GetStat(StatID.Health);
            Morale = GetStat(StatID.Morale);
            Loyalty = GetStat(StatID.Loyalty);
            
            // Sets the initial condition, warning and alive flags from the starting health before
            // any change happens.
            CheckHealth();

            sailor.SailorAttributes.Fitness
                .Subscribe(x => UpdateSailorTooltip())
                .AddTo(this);
            
            sailor.SailorAttributes.Combat
                .Subscribe(x => UpdateSailorTooltip())
                .AddTo(this);
            
            sailor.SailorAttributes.Perception
                .Subscribe(x => UpdateSailorTooltip())
                .AddTo(this);
            
            sailor.SailorAttributes.Marksmanship
                .Subscribe(x => UpdateSailorTooltip())
                .AddTo(this);

            Health.ValueFLOAT
                .Subscribe(x => UpdateSailorTooltip())
                .AddTo(this);

            Morale.ValueFLOAT
                .Subscribe(x => UpdateSailorTooltip())
                .AddTo(this);

            Loyalty.ValueFLOAT
                .Subscribe(x => UpdateSailorTooltip())
                .AddTo(this);
        }

        public void ApplySpecializationID(SailorSpecializationID specializationID)
        {
            // Stores the specialization whose ID matches. The modifier reads it to decide whether
            // the sailor earns experience.
            var specializationParams = _specializationsData.Specializations.Find(t => t.SpecializationID == specializationID);

            SailorSpecializationParams.Value = specializationParams;
        }

        public void OnWorkplaceChanged()
        {
            UpdateSailorTooltip();
        }

        /// <summary>
        /// Fills the current level's bar, levels up and carries the rest over, until the experience
        /// is spent or max level is reached; any remainder at max is dropped. Example with
        /// thresholds 100 and 200, level 0 and 80 exp: adding 150 uses 20 to reach 100, moves to
        /// level 1 with 0 exp, then puts the remaining 130 into level 1.
        /// </summary>
        public void AddExp(float exp)
        {
            while (exp > 0)
            {
                if (IsMaxLevelReached) 
                    break;
            
                var expForLvl = (float) Mathf.Min(exp, _sailorExpLevels.Levels[CurrentLevel.Value] - CurrentExp.Value);

                CurrentExp.Value += expForLvl;
                exp -= expForLvl;
            
                if (CurrentExp.Value >= _sailorExpLevels.Levels[CurrentLevel.Value])
                {
                    // The level-up event fires before AddLevel, so handlers still see the old
                    // level and the full bar.
                    OnSailorLevelUp(Sailor);
                    AddLevel();
                    CurrentExp.Value = 0;
                }
            }
        }
        
        public void ApplySkill(SkillID skillID)
        {
            // The collection accepts duplicates. The per-minute bonuses below are recomputed from
            // the whole collection, so a repeated skill does not stack them.
            SkillsAchieved.Add(skillID);
            OnSomeSailorGetSkill(); 

            BonusMoralePerMinute = SkillsAchieved.Contains(SkillID.BonusMorale) ? 0.0069444445f : 0;
            BonusLoyaltyPerMinute = SkillsAchieved.Contains(SkillID.BonusLoyalty) ? 0.00069444446f : 0;
            
            if (skillID is SkillID.BonusHealth)
            {
                Health.SetBonusMaxValue2(20);
                
                // Only a sailor already at full health gets the extra 20 points, so the raised
                // maximum does not leave them below full.
                if(Health.ValueNormalized.Value >= 1)
                    ModifyStatValue(StatID.Health, 20);
            }
        }

        private void AddLevel()
        {
            SetLevel((ushort) (CurrentLevel.Value + 1));
            AddSkillPoint();
        }
        
        public void SetLevel(ushort level)
        {
            CurrentLevel.Value = level;
            // NextExpBar becomes the threshold of the new level, or 0 once no threshold is left.
            NextExpBar = IsMaxLevelReached ? 0 : _sailorExpLevels.Levels[CurrentLevel.Value];
        }
        
        private void AddSkillPoint() => SkillPointsAvailable.Value++;
        
        /// <summary>
        /// Rewrites every tooltip field from current data and flags the tooltip as changed. The
        /// body reads e.g. "Traits: A, B", or stays empty when the sailor has no traits.
        /// </summary>
        private void UpdateSailorTooltip()
        {
            Sailor.Tooltip.TooltipData.Header = Sailor.Name;
          
            Sprite workplaceIcon = null;

            if (Sailor.TaskWorker.CurrentWorkplace.Value != null)
                workplaceIcon = Sailor.TaskWorker.CurrentWorkplace.Value.WorkplaceParams.Icon;
            
            string tooltipBody = "";
            
            for (var i = 0; i < Sailor.SailorTraits.Traits.Count; i++)
            {
                Trait trait = Sailor.SailorTraits.Traits[i];

                if(i > 0) tooltipBody += ", ";
                else tooltipBody += "Traits: ";
                
                tooltipBody += trait.TraitParams.TraitName;
            }

            Sailor.Tooltip.TooltipData.EnableSailorGraphics = true;
            Sailor.Tooltip.TooltipData.SailorFitness = Sailor.SailorAttributes.Fitness.Value;
            Sailor.Tooltip.TooltipData.SailorCombat = Sailor.SailorAttributes.Combat.Value;
            Sailor.Tooltip.TooltipData.SailorPerception = Sailor.SailorAttributes.Perception.Value;
            Sailor.Tooltip.TooltipData.SailorMarksmanship = Sailor.SailorAttributes.Marksmanship.Value;
            Sailor.Tooltip.TooltipData.SailorHP = $"{Health.ValueINT.Value}/{(int)Health.MaxValue} ({Health.CurrentStatState.NamePublic})";

            // Loyalty is shown relative to 10: a value of 15 reads "+5 (Loyal)", while 10 reads "0
            // (Disloyal)" because only positive results count as loyal.
            var loyaltyValue = Loyalty.ValueINT.Value - 10;
            Sailor.Tooltip.TooltipData.SailorLoyalty = $"{(loyaltyValue > 0 ? "+" : "")}{loyaltyValue} ({(loyaltyValue > 0 ? "Loyal" : "Disloyal")})";
            Sailor.Tooltip.TooltipData.SailorMorale = $"{Morale.ValueINT.Value}/{(int)Morale.MaxValue} ({Morale.CurrentStatState.NamePublic})";
            Sailor.Tooltip.TooltipData.SailorWorkplaceIcon = workplaceIcon;
            Sailor.Tooltip.TooltipData.Body = tooltipBody ?? "";
            
            Sailor.Tooltip.TooltipData.SetWasChanged(true);
        }

        public static event Action<Sailor> OnSailorDeadByCritStat = a => { };
        public static event Action<Sailor, bool> OnSailorChangeCondition = (a, b) => { };
        public static event Action<Sailor, bool> OnSailorChangeConditionWarning = (a, b) => { };
        public static event Action<Sailor, float> OnSailorChangeHPNormalized = (a, b) => { };
        public static event Action<Sailor, bool> OnSailorLoyaltyChange = (a, b) => { };
        public static event Action<Sailor> OnSailorLevelUp = a => { };

        public void Incapacitate(SailorDamagedFrom damagedFrom)
        {
            Sailor.SetLastDamagedFrom(damagedFrom);
            // Requests the change that takes health from its current value to 20, e.g. -55 from
            // 75. The cause is recorded first, before any death handling runs.
            ModifyStatValue(StatID.Health, -Health.ValueFLOAT.Value + 20);
        }

        public void TotallyKill(SailorDamagedFrom damagedFrom)
        {
            Sailor.SetLastDamagedFrom(damagedFrom);
            // A change of minus int.MaxValue takes health down as far as the stat allows. The
            // CheckHealth call that follows handles the death.
            ModifyStatValue(StatID.Health, - int.MaxValue);
        }

        public void ManualHeal(int v)
            => ModifyStatValue(StatID.Health, v);

        /// <summary>
        /// Starts the healing phase: the timer shows normalized health, and the modifier then
        /// raises health each minute and refreshes this timer.
        /// </summary>
        public void StartHealingProcess()
        {
            CurrentInfirmaryStateTimer.Value = Health.ValueNormalized.Value;
            CurrentDyingTime = 0;
            CurrentInfirmaryState.Value = InfirmaryState.Healing;
        }

        public void SilentKill()
        {
            // Both flags are set before health is drained, so they are already set when
            // CheckHealth reports the death.
            Sailor.IsKilledSilent = true;
            Sailor.WasInCrew = false;
            ModifyStatValue(StatID.Health, - int.MaxValue);
        }
        
        public float ModifyStatValue(StatID statID, float value)
        {
            // A zero change returns 0 at once, with no lookup and no event. Otherwise the result
            // is whatever the stat's ModifyValue reports.
            if (value == 0) return 0;
            
            var stat = GetStat(statID);
            return ModifyStat(stat, value);
        }

        private float ModifyStat(Stat_Base statBase, float value)
        {
            if (value == 0) return 0;

            // Captured before the change so a loyalty crossing of 11 can be detected in either
            // direction, e.g. 10 to 12 reports true and 11 to 9 reports false.
            var lastValue = statBase.ValueINT.Value;
            
            var change = statBase.ModifyValue(value);

            if (statBase is Health)
            {
                CheckHealth();
            }

            if (statBase is Loyalty)
            {
                var currValue = statBase.ValueINT.Value;
                
                if(lastValue < 11 && currValue >= 11)
                    OnSailorLoyaltyChange(Sailor, true);
                
                if(lastValue >= 11 && currValue < 11)
                    OnSailorLoyaltyChange(Sailor, false);
            }

            return change;
        }

        public void UpdateDyingTimer(int minutesPassed)
        {
            CurrentDyingTime -= minutesPassed;
            // The timer is the share of dying time left, e.g. 1440 of 2880 minutes gives 0.5. Once
            // it reaches 0 while the sailor is still dying, the sailor is killed as not cured.
            CurrentInfirmaryStateTimer.Value = (float)CurrentDyingTime / SailorStatsModifier.DyingTime;
            
            if (CurrentDyingTime <= 0 && CurrentInfirmaryState.Value == InfirmaryState.Dying)
                TotallyKill(SailorDamagedFrom.NotCured);
        }
        
        private void CheckHealth()
        {
            // Runs after every health change. Turning critical while in no infirmary state starts
            // the dying countdown with a full timer. The condition event only fires while the
            // sailor is alive.
            bool shouldBeInCondition = !Health.IsCritical;
            bool shouldBeInConditionWarning = Health.ValueFLOAT.Value > Health.StatParams.WarningValue;

            _isAlive = Health.ValueFLOAT.Value > 0;
            
            if (shouldBeInCondition != InCondition.Value)
            {
                if (shouldBeInCondition == false && CurrentInfirmaryState.Value == InfirmaryState.None)
                {
                    CurrentDyingTime = SailorStatsModifier.DyingTime;
                    CurrentInfirmaryState.Value = InfirmaryState.Dying;
                    UpdateDyingTimer(0);
                }
                
                InCondition.Value = shouldBeInCondition;
                
                _isAlive = Health.ValueFLOAT.Value > 0;

                if (_isAlive)
                    OnSailorChangeCondition(Sailor, shouldBeInCondition);
            }
            
            // The normalized health event fires on every check, whether or not anything else
            // changed.
            OnSailorChangeHPNormalized(Sailor, Health.ValueNormalized.Value);
            
            if (shouldBeInConditionWarning != InConditionWarning.Value)
            {
                InConditionWarning.Value = shouldBeInConditionWarning;

                OnSailorChangeConditionWarning(Sailor, shouldBeInConditionWarning);
            }

            // Runs on every check while health is at or below zero, giving the worker a
            // kill-yourself task and raising the death event.
            if (!_isAlive)
            {
                Sailor.TaskWorker.WorkerTaskManager.AddKillYourSelfTaskToWorker();
                OnSailorDeadByCritStat(Sailor);
            }
        }
    }
}
