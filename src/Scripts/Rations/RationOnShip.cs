/*
 * Runs the crew's food consumption on game time. Passing minutes add to a counter, and each time
 * the counter reaches the target interval (TargetRationDelta, minutes per unit of food) one unit
 * is taken, going round the food types in turn. A second "predict" set of mode, interval, leftover
 * time and tooltip previews another mode without changing what is eaten, and ApplyPredictToCurrent
 * and ApplyCurrentToPredict copy one set into the other. The interval depends on the mode, the
 * number of living crew, the kitchen cook and a cooking skill, and it is recalculated when any of
 * these changes. With no food the mode is forced to Hunger, where nothing is eaten; once food
 * returns, Half is selected.
 */
using System;
using System.Linq;
using Interactables;
using NaughtyAttributes;
using Pathfinding;
using EldaTro;
using Sailors;
using SaveSystem;
using ShipResources;
using Sirenix.OdinInspector;
using Stats;
using Tasks;
using UniRx;
using UnityEngine;
using Workplaces;
using Random = UnityEngine.Random;

namespace Rations
{
    public class RationOnShip : MonoBehaviour
    {
        /// <summary>
        /// Minutes in one day. It is the base of every interval and of the daily consumption
        /// figure.
        /// </summary>
        private const float _eatingFrequency = 1440f;
        private WorkersRegistry _workersRegistry;
        private ShipResourcesHolder _shipResourcesHolder;
        private ReactiveProperty<TaskWorker> _cook;
        private Workplace _kitchen;
        private int _nextFoodIndexToSpend;
        private int _sailorsWithSkillOnFood;
        private float _baseMoralePerDay = -20;
        private float _baseMoralePerDayVar = 10f;
        private const float _sailorSkillBonus = 0.1f;
        private float _sumSailorSkillEffect;

        public RationModesData RationModesData { get; private set; }
        public ReactiveProperty<bool>[] RationModesAvailability { get; private set; }
        public float MoralePerDay { get; private set; }
        public float MoralePerMinute { get; private set; }

        public ReactiveProperty<RationModeID> CurrentRationMode { get; private set; } = new();
        public ReactiveProperty<RationModeID> CurrentRationModePredict { get; private set; } = new();
        public ReactiveProperty<RationModeParams> CurrentRationModeParams { get; private set; } = new();
        public ReactiveProperty<RationModeParams> CurrentRationModeParamsPredict { get; private set; } = new();
        public GUITooltipData CurrentRationTooltipData { get; private set; } = new();
        public GUITooltipData CurrentRationTooltipDataPredict { get; private set; } = new();

        public ReactiveProperty<int> CurrentRationDelta { get; private set; } = new();
        public ReactiveProperty<float> CurrentRationDeltaNormalized { get; private set; } = new();
        public ReactiveProperty<int> TargetRationDelta { get; private set; } = new();
        public ReactiveProperty<int> TargetRationDeltaPredict { get; private set; } = new();

        public ReactiveProperty<int> FoodLeftOverInMinutes { get; private set; } = new();
        public ReactiveProperty<int> FoodLeftOverInMinutesPredict { get; private set; } = new();

        public event Action<InteractableObjectID> OnFoodSpent = delegate { };

        /// <summary>
        /// Each type of food in stock adds the variation to the base: 3 types give -20 + 10 * 3 =
        /// 10.
        /// </summary>
        public float MoralePerDayCalc(int foodTypesAvailable) => _baseMoralePerDay + (_baseMoralePerDayVar * foodTypesAvailable);

        public void Init(ShipData shipData, Ship.ShipRefs shipRefs, RationModesData rationModesData)
        {
            
            RationModesData = rationModesData;
            RationModesAvailability = new ReactiveProperty<bool>[rationModesData.RationModes.Count];
            _workersRegistry = shipRefs.Get<WorkersRegistry>();
            _shipResourcesHolder = shipRefs.Get<ShipResourcesHolder>();
            _kitchen = shipRefs.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Kitchen);
            // The cook is read through the first assigned-worker slot of the kitchen, so a later
            // change is visible through its Value.
            _cook = _kitchen.WorkersAssigned[0];

            _kitchen.OnWorkerAssignedToWorkplaceLocal += OnCookChanged;
            _kitchen.OnWorkerRemovedFromWorkplaceLocal += OnCookChanged;

            // At this point the skill bonus is still 0 and the counter is not yet restored. A
            // non-Hunger saved mode is ignored here if there is no food in stock.
            SwitchRationMode((RationModeID)shipData.RationsCurrentMode.Value);
            SwitchRationModePredict((RationModeID)shipData.RationsCurrentMode.Value);
            _workersRegistry.AliveWorkers.ObserveCountChanged().Subscribe(x =>
            {
                RecalcTargetRationDelta();
            }).AddTo(this);

            // Crew count changes also recount the skilled sailors. That call recalculates the
            // intervals and the leftover times as well.
            _workersRegistry.AliveWorkers.ObserveCountChanged().Subscribe(x =>
            {
                OnSailorGetSkill();
            }).AddTo(this);

            // Every availability property must exist before the next subscription, because a UniRx
            // ReactiveProperty sends its current value at once and that callback writes into these
            // properties.
            for (int i = 0; i < RationModesAvailability.Length; i++) RationModesAvailability[i] = new ReactiveProperty<bool>();
            _shipResourcesHolder.TotalFoodAmount.Subscribe(OnTotalFoodAmountChanged).AddTo(this);

            _nextFoodIndexToSpend = shipData.RationsNextFoodIndexToSpend.Value;
            // The saved counter and index are restored after the mode switch, and the target
            // interval is then computed again with them.
            CurrentRationDelta.Value = (int)shipData.RationsCurrentDelta.Value;
            RecalcTargetRationDelta();

            GameTimeManager.OnMinutesPassed += OnMinutesPassed;
            SailorStats.OnSomeSailorGetSkill += OnSailorGetSkill;
        }


        private void OnDisable()
        {
            _kitchen.OnWorkerAssignedToWorkplaceLocal -= OnCookChanged;
            _kitchen.OnWorkerRemovedFromWorkplaceLocal -= OnCookChanged;
            GameTimeManager.OnMinutesPassed -= OnMinutesPassed;
            SailorStats.OnSomeSailorGetSkill -= OnSailorGetSkill;
        }

        private void OnSailorGetSkill()
        {
            // One is subtracted from the count of living sailors who have the skill, so 3 skilled
            // sailors give 2 and an effect of 0.2.
            _sailorsWithSkillOnFood = _workersRegistry.AliveWorkers.Count(t => t.Sailor.SailorStats.SkillsAchieved.Contains(SkillID.Cooking2)) - 1;
            _sumSailorSkillEffect = _sailorsWithSkillOnFood * _sailorSkillBonus;
            RecalcTargetRationDelta();
            RecalcFoodLeftOver(CurrentRationMode.Value);
            RecalcFoodLeftOverPredict(CurrentRationModePredict.Value);
        }

        public void ApplyPredictToCurrent()
        {
            SwitchRationMode(CurrentRationModePredict.Value);
        }

        public void ApplyCurrentToPredict()
        {
            SwitchRationModePredict(CurrentRationMode.Value);
        }

        private void SwitchRationMode(RationModeID rationModeID)
        {
            // Any mode other than Hunger is refused while total food is 0. Hunger is always
            // accepted.
            if (rationModeID != RationModeID.Hunger && _shipResourcesHolder.TotalFoodAmount.Value == 0) return;

            var rationModeParams = RationModesData.RationModes.Find(t => t.RationModeID == rationModeID);

            // The interval is set before RecalcFoodLeftOver below, which reads it. The predict
            // mode and parameters follow the real mode, so the preview resets to it.
            TargetRationDelta.Value = RecalcTargetRationDelta(rationModeID, rationModeParams);
            UpdateCurrentRationTooltipData(rationModeParams);
            CurrentRationMode.Value = rationModeID;
            CurrentRationModePredict.Value = rationModeID;
            
            CurrentRationModeParams.Value = rationModeParams;
            CurrentRationModeParamsPredict.Value = rationModeParams;
            RecalcFoodLeftOver(rationModeID);
        }

        private void SwitchRationModePredict(RationModeID rationModeID)
        {
            if (rationModeID != RationModeID.Hunger && _shipResourcesHolder.TotalFoodAmount.Value == 0) return;

            var rationModeParams = RationModesData.RationModes.Find(t => t.RationModeID == rationModeID);

            TargetRationDeltaPredict.Value = RecalcTargetRationDelta(rationModeID, rationModeParams);
            RecalcFoodLeftOverPredict(rationModeID);
            UpdateCurrentRationTooltipDataPredict(rationModeParams);
            CurrentRationModePredict.Value = rationModeID;
            CurrentRationModeParamsPredict.Value = rationModeParams;
            
        }

        public void TrySetNextRationMode()
        {
            // This cycles the numeric mode values 2, 3, 4 and back to 2. Results of 0 or 1 become
            // 2, so those two values are never chosen here.
            var rationModeIDNext = (((byte)CurrentRationMode.Value) + 1) % 5;
            if (rationModeIDNext == 1 || rationModeIDNext == 0) rationModeIDNext = 2;
            SwitchRationMode((RationModeID)(byte)rationModeIDNext);
        }

        public void TrySetNextRationModePredict()
        {
            var rationModeIDNext = (((byte)CurrentRationModePredict.Value) + 1) % 5;
            if (rationModeIDNext == 1 || rationModeIDNext == 0) rationModeIDNext = 2;
            SwitchRationModePredict((RationModeID)(byte)rationModeIDNext);
        }

        private void OnMinutesPassed(int minutesPassed)
        {
            // In Hunger no time builds up, so no backlog of meals is eaten when food returns.
            if (CurrentRationMode.Value == RationModeID.Hunger) return;

            CurrentRationDelta.Value += minutesPassed;
            // Integer division counts the whole meals due: a counter of 150 plus 30 minutes with
            // an interval of 120 gives 1 meal, and 60 minutes carry over.
            int eatingTimes = CurrentRationDelta.Value / TargetRationDelta.Value;

            for (int i = 0; i < eatingTimes; i++)
            {
                // Stops the remaining meals if eating has switched the mode to Hunger during this
                // loop.
                if (CurrentRationMode.Value == RationModeID.Hunger) break;

                EatingTime();
                // The lower bound of 0 keeps the counter from going negative.
                CurrentRationDelta.Value = Mathf.Clamp(CurrentRationDelta.Value - TargetRationDelta.Value, 0, CurrentRationDelta.Value);
                RecalcFoodLeftOver(CurrentRationMode.Value);
                RecalcFoodLeftOverPredict(CurrentRationModePredict.Value);
            }
        }

        private void EatingTime()
        {
            // Checked first because EatNextFood loops until it finds a type with stock.
            if (_shipResourcesHolder.TotalFoodAmount.Value == 0)
            {
                Debug.LogError("Should not happen, otherwise call 8-800-555-35-35");
                return;
            }

            var foodConsumed = EatNextFood();
            OnFoodSpent(foodConsumed);
        }

        public InteractableObjectID EatNextFood()
        {
            var foodConsumed = InteractableObjectID.None;
            
            while (foodConsumed == InteractableObjectID.None)
            {
                // Food types are walked in dictionary order, starting from the saved index, and
                // empty ones are skipped. With types A=0, B=2, C=1 and index 0, A is skipped, B is
                // eaten and the index moves on to 2.
                var foodID = _shipResourcesHolder.FoodResourcesAmount.ElementAt(_nextFoodIndexToSpend).Key;
                foodConsumed = _shipResourcesHolder.FoodResourcesAmount[foodID].Value > 0 ? foodID : InteractableObjectID.None;
                _nextFoodIndexToSpend = IterateFoodIndex();
            }
            _shipResourcesHolder.TakeResource(foodConsumed, 1);
            return foodConsumed;
        }

        public int DailyFoodConsumption(RationModeID rationModeID)
        {
            var rationModeParams = RationModesData.RationModes.Find(t => t.RationModeID == rationModeID);
            int nextRationDelta = RecalcTargetRationDelta(rationModeID, rationModeParams);
            // Meals per day, with the fraction dropped: an interval of 480 minutes gives 1440 /
            // 480 = 3. Hunger has an interval of 0 and gives 0.
            if(nextRationDelta != 0) return (int)(_eatingFrequency / nextRationDelta);
            return 0;
        }

        private void OnTotalFoodAmountChanged(int totalFood)
        {
            // Morale uses the number of distinct food types in stock, not the amount of food.
            var typesOfFood = _shipResourcesHolder.FoodResourcesAmount.Count(t => t.Value.Value > 0);
            MoralePerDay = MoralePerDayCalc(typesOfFood);
            // For example, 10 per day becomes 10 / 20 / 60, about 0.0083 per minute.
            MoralePerMinute = MoralePerDay / 20f / 60;
            CheckRationModesAvailability(totalFood);
            RecalcFoodLeftOver(CurrentRationMode.Value);
            RecalcFoodLeftOverPredict(CurrentRationModePredict.Value);
        }

        private void CheckRationModesAvailability(int totalFood)
        {
            //enable rationModesBtns
            for (int i = 0; i < RationModesAvailability.Length; i++)
                RationModesAvailability[i].Value = i == 0 || totalFood > 0;

            //if there is no food - swith to Hunger mode
            if (totalFood == 0)
            {
                // Hunger passes the food guard in SwitchRationMode, so this switch always takes
                // effect.
                SwitchRationMode(RationModeID.Hunger);
                return;
            }

            //if we have food but Hunger mode active - set half as default
            if (CurrentRationMode.Value == RationModeID.Hunger) SwitchRationMode(RationModeID.Half);
        }

        private void RecalcTargetRationDelta()
        {
            // Both sets are recalculated from their own stored parameters. The tooltips are
            // rebuilt because daily consumption depends on the crew count.
            TargetRationDelta.Value = RecalcTargetRationDelta(CurrentRationMode.Value, CurrentRationModeParams.Value);
            TargetRationDeltaPredict.Value = RecalcTargetRationDelta(CurrentRationModePredict.Value, CurrentRationModeParamsPredict.Value);
            UpdateCurrentRationTooltipData(CurrentRationModeParams.Value);
            UpdateCurrentRationTooltipDataPredict(CurrentRationModeParamsPredict.Value);
        }

        private int RecalcTargetRationDelta(RationModeID rationModeID, RationModeParams rationModeParams)
        {
            var newRationModeDelta = 0;
            var affectOnRationModeCalc = rationModeParams.AffectOnRationDelta;

            // Hunger has an interval of 0.
            if (rationModeID == RationModeID.Hunger) return newRationModeDelta;
            
            // A kitchen worker with the Cook specialization and Perception of at least 2
            // multiplies the mode factor by 1.1. This lengthens the interval, so food lasts
            // longer.
            if (_cook.Value && _cook.Value.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID ==
                SailorSpecializationID.Cook && _cook.Value.Sailor.SailorAttributes.Perception.Value >= 2)
                affectOnRationModeCalc *= 1.1f;
            
            // Interval = 1440 * (1 + skill effect / N) / N * factor, where N is the living crew
            // minus one, at least 1. With 5 alive, an effect of 0.2 and a factor of 1: 1440 * 1.05
            // / 4 = 378 minutes per unit.
            newRationModeDelta = (int)((_eatingFrequency * (1 + _sumSailorSkillEffect / Mathf.Max(1, _workersRegistry.AliveWorkers.Count - 1))) / Mathf.Max(1, _workersRegistry.AliveWorkers.Count - 1) * affectOnRationModeCalc);
            return newRationModeDelta;
        }

        private void RecalcFoodLeftOver(RationModeID rationModeID)
        {
            if (rationModeID == RationModeID.Hunger)
            {
                CurrentRationDeltaNormalized.Value = 1;
                FoodLeftOverInMinutes.Value = 0;
                return;
            }
            // Progress toward the next meal and the minutes until food runs out. With an interval
            // of 120, a counter of 60 and 10 units, progress is 0.5 and 120 * 10 - 60 = 1140
            // minutes remain.
            CurrentRationDeltaNormalized.Value = ((float)CurrentRationDelta.Value) / TargetRationDelta.Value;
            FoodLeftOverInMinutes.Value = TargetRationDelta.Value * _shipResourcesHolder.TotalFoodAmount.Value - CurrentRationDelta.Value;
        }

        private void RecalcFoodLeftOverPredict(RationModeID rationModeID)
        {
            if (rationModeID == RationModeID.Hunger)
            {
                FoodLeftOverInMinutesPredict.Value = 0;
                return;
            }
            // The preview uses its own interval but the real counter, since only the current mode
            // builds up time.
            FoodLeftOverInMinutesPredict.Value = TargetRationDeltaPredict.Value * _shipResourcesHolder.TotalFoodAmount.Value - CurrentRationDelta.Value;
        }

        /// <summary>
        /// The index wraps to 0 after the last food type.
        /// </summary>
        private int IterateFoodIndex() => (_nextFoodIndexToSpend + 1) % _shipResourcesHolder.FoodResourcesAmount.Count;

        private void UpdateCurrentRationTooltipData(RationModeParams rationModeParams)
        {
            string cachedText = string.Empty;
            cachedText += $"Food consumed/day: {DailyFoodConsumption(rationModeParams.RationModeID)}\n";
            // Zero and positive values get a "+". Negative values already print their own "-".
            cachedText += $"Crew health change/day: {(rationModeParams.SailorHealthPerDay < 0 ? "" : "+")}{rationModeParams.SailorHealthPerDay}";
            CurrentRationTooltipData.Header = rationModeParams.Name;
            CurrentRationTooltipData.Body = cachedText;
            CurrentRationTooltipData.LyricalText = rationModeParams.Description;
            CurrentRationTooltipData.SetWasChanged(true);
        }
        private void UpdateCurrentRationTooltipDataPredict(RationModeParams rationModeParams)
        {
            string cachedText = string.Empty;
            cachedText += $"Food spend/day: {DailyFoodConsumption(rationModeParams.RationModeID)}\n";
            cachedText += $"Crew health change/day: {(rationModeParams.SailorHealthPerDay < 0 ? "" : "+")}{rationModeParams.SailorHealthPerDay}";
            CurrentRationTooltipDataPredict.Header = rationModeParams.Name;
            CurrentRationTooltipDataPredict.Body = cachedText;
            CurrentRationTooltipDataPredict.LyricalText = rationModeParams.Description;
            CurrentRationTooltipDataPredict.SetWasChanged(true);
        }

        private void OnCookChanged(Workplace workplace, TaskWorker worker)
        {
            // Any assignment to or removal from the kitchen recalculates the intervals, because
            // the cook bonus may have changed.
            RecalcTargetRationDelta();
        }
    }
}
