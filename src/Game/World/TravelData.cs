/*
 * Projects the outcome of a voyage between two map regions and publishes it as a reactive list of
 * notes. SetupTravel stores the endpoints, scales their relative canvas positions to a 1600x900
 * space to get a distance, and calls Recalc. Recalc turns that distance into minutes at the ship's
 * maximum travel speed and forecasts sailor health, morale, food use and experience. The
 * constructor subscribes Recalc to the ration, working-mode and sail-speed predictions, so
 * changing any of them rebuilds the notes, but only while the owner keeps CanDoRecalc true.
 * DoTravel advances the passed minutes, and Clear disposes the subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using AlvaNex;
using Rations;
using ShipResources;
using Sirenix.Utilities;
using Tasks;
using UniRx;
using UnityEngine;
using WorkingMode;
using static WorldMap.CanvasConstants;

namespace World
{
    public class TravelData
    {
        /// <summary>
        /// Trip length in minutes; Recalc derives it only while PassedDistanceInMinutes is 0, so it
        /// stays fixed once travel has progressed.
        /// </summary>
        public ReactiveProperty<int> TotalDistanceInMinutes {get; private set;} = new ReactiveProperty<int>();
        public ReactiveProperty<int> PassedDistanceInMinutes {get; private set;} = new ReactiveProperty<int>();
        /// <summary>
        /// Rebuilt from scratch by ActualizeNotes on each Recalc; the order of notes follows the
        /// order of checks there.
        /// </summary>
        public ReactiveCollection<TravelNote> TravelNotes = new ReactiveCollection<TravelNote>();
        public float TotalDistanceInCanvasPositions => _totalDistanceInCanvasPositions;
        /// <summary>
        /// Gate for Recalc; false by default, so subscription callbacks and SetupTravel compute
        /// nothing until the owner enables it.
        /// </summary>
        public bool CanDoRecalc {get; set;}
        public WorldMap.ScenarioRegionWrapper From {get; private set;}
        public WorldMap.ScenarioRegionWrapper To {get; private set;}
        public RationOnShip RationOnShip {get; private set;}
        public WorkingModeOnShip WorkingModeOnShip {get; private set;}

        /// <summary>
        /// Multiplier from canvas distance to the distance that Recalc divides by ship speed.
        /// </summary>
        private const float CANVAS_DISTANCE_TO_FAKE_METERS = 200;
        private global::Ship.ShipSails _shipSails;
        private Sailors.WorkersRegistry _workersRegistry;
        private ShipResourcesHolder _shipResourcesHolder;
        private int _foodToSpend;
        private float _sailorExpToGain;
        private List<TaskWorker> _sailorsDeadOnTravelEnd = new List<TaskWorker>();
        private List<TaskWorker> _sailorsSickOnTravelEnd = new List<TaskWorker>();
        private List<TaskWorker> _sailorsUpsetOnTravelEnd = new List<TaskWorker>();
        private List<System.IDisposable> _disposables = new List<System.IDisposable>();
        private float _totalDistanceInCanvasPositions;
        /// <summary>
        /// Virtual canvas size used to scale relative region positions, so distances do not depend
        /// on the real screen resolution.
        /// </summary>
        private Vector2 _fakeScreenSize = new Vector2(1600, 900);

        public TravelData(global::Ship.ShipSails shipSails, Sailors.WorkersRegistry workersRegistry, ShipResourcesHolder shipResourcesHolder, RationOnShip rationOnShip, WorkingModeOnShip workingModeOnShip)
        {
            _shipSails = shipSails;
            _workersRegistry = workersRegistry;
            _shipResourcesHolder = shipResourcesHolder;
            RationOnShip = rationOnShip;
            WorkingModeOnShip = workingModeOnShip;

            // Each prediction or speed change reruns Recalc; the subscriptions are kept in
            // _disposables until Clear.
            RationOnShip.CurrentRationModeParamsPredict.Subscribe(x => Recalc()).AddTo(_disposables);
            WorkingModeOnShip.CurrentWorkingModeParamsPredict.Subscribe(x => Recalc()).AddTo(_disposables);
            RationOnShip.TargetRationDeltaPredict.Subscribe(x => Recalc()).AddTo(_disposables);           
            _shipSails.MAXShipSpeedAbsoluteForTravel.Subscribe(x => Recalc()).AddTo(_disposables);
        }

        public void Clear()
        {
            // Disposing stops all four Recalc subscriptions made in the constructor.
            _disposables.DisposeAndClear();
        }

        /// <summary>
        /// Called from CanvasController.cs
        /// </summary>
        public void SetupTravel(WorldMap.ScenarioRegionWrapper from, WorldMap.ScenarioRegionWrapper to)
        {
            // Endpoints are stored even when from is null, so a caller can set only a destination
            // without computing a trip.
            From = from;
            To = to;

            if (from == null)
                return;

            RationOnShip.ApplyCurrentToPredict();
            WorkingModeOnShip.ApplyCurrentToPredict();
  
            // Example: from at (0.25, 0.5) and to at (0.5, 0.5) become (400, 450) and (800, 450),
            // giving a distance of 400.
            _totalDistanceInCanvasPositions = 
                Mathf.Abs((
                    new Vector2(from.CanvasPositionRelative.x * _fakeScreenSize.x, from.CanvasPositionRelative.y * _fakeScreenSize.y)
                    - 
                    new Vector2(to.CanvasPositionRelative.x * _fakeScreenSize.x, to.CanvasPositionRelative.y * _fakeScreenSize.y)
                ).magnitude);

            // Passed minutes are zeroed before Recalc so it derives a fresh TotalDistanceInMinutes
            // for this route.
            PassedDistanceInMinutes.Value = 0;
            Recalc();
        }

        public void DoTravel(int minutesPassed)
        {
            // Only the counter moves; TravelSystem compares it with TotalDistanceInMinutes to
            // detect arrival.
            PassedDistanceInMinutes.Value += minutesPassed;
        }

        private void Recalc()
        {
            if (!CanDoRecalc)
                return;

            // Forecast lists are cleared each run so results from earlier settings do not linger.
            _sailorsDeadOnTravelEnd.Clear();
            _sailorsSickOnTravelEnd.Clear();
            _sailorsUpsetOnTravelEnd.Clear();

            if (PassedDistanceInMinutes.Value == 0)
            {
                // Example: 400 canvas units times 200 is 80000; at a maximum travel speed of 10
                // that is 8000 minutes, truncated to int.
                TotalDistanceInMinutes.Value = (int)((float)(_totalDistanceInCanvasPositions * CANVAS_DISTANCE_TO_FAKE_METERS) / (float)_shipSails.MAXShipSpeedAbsoluteForTravel.Value);
                Debug.Log($"\tTotal distance from {From.ScenarioRegionID} to {To.ScenarioRegionID} = {_totalDistanceInCanvasPositions} ({Calcs.MinutesToDays(TotalDistanceInMinutes.Value)} days, {(float)TotalDistanceInMinutes.Value / 60} hours, {TotalDistanceInMinutes.Value} minutes on ship speed {_shipSails.MAXShipSpeedAbsolute}");
            }

            // Forecasts cover only what remains, so a recalc mid-trip starts from the sailors'
            // current stats.
            int distanceLeftInMinutes = TotalDistanceInMinutes.Value - PassedDistanceInMinutes.Value;  
            
            //health and morale recalc
            float healthChange = RationOnShip.CurrentRationModeParamsPredict.Value.SailorHealthPerMinute + WorkingModeOnShip.CurrentWorkingModeParamsPredict.Value.SailorHealthPerMinute;
            // The health rate during the hunger phase comes from the Hunger entry of the ration
            // table, whatever ration is selected.
            float healthChangeOnHunger = RationOnShip.RationModesData.RationModes.Find(t => t.RationModeID == RationModeID.Hunger).SailorHealthPerMinute; 
            float moraleChange = WorkingModeOnShip.CurrentWorkingModeParamsPredict.Value.SailorMoralePerMinute;
            // Converts a per-day morale value to per minute, e.g. -14.4 per day becomes -0.01 per
            // minute.
            float moraleChangeFromSailors = RationOnShip.MoralePerDayCalc(0) / 24f / 60f; //per-minute value

            // Caps and the critical threshold are read from the first alive worker and applied to
            // every worker checked in the loop.
            float maxHealth = _workersRegistry.AliveWorkers[0].Sailor.SailorStats.Health.MaxValue;
            float criticalHealth = _workersRegistry.AliveWorkers[0].Sailor.SailorStats.Health.StatParams.CriticalValue;
            float maxMorale = _workersRegistry.AliveWorkers[0].Sailor.SailorStats.Morale.MaxValue;
            // Minutes fed are the smaller of the food reserve and the remaining trip; e.g. 3000
            // minutes of food on a 5000-minute leg gives 3000 on rations and 2000 on hunger.
            int minutesOnRations = RationOnShip.FoodLeftOverInMinutesPredict.Value < distanceLeftInMinutes ? RationOnShip.FoodLeftOverInMinutesPredict.Value : distanceLeftInMinutes; 
            int minutesOnHunger = distanceLeftInMinutes - minutesOnRations;
            for (int i = 1; i < _workersRegistry.AliveWorkers.Count; i++)
            {
                TaskWorker worker = _workersRegistry.AliveWorkers[i];
                // The ration phase is clamped before the hunger phase is added, so surplus gained
                // while fed cannot offset hunger loss; e.g. 80 + 0.01×3000 = 110 caps at 100, then
                // -0.02×2000 leaves 60.
                float newHealth = Mathf.Clamp(Mathf.Clamp(worker.Sailor.SailorStats.Health.ValueFLOAT.Value + healthChange*minutesOnRations, 0, maxHealth) + healthChangeOnHunger*minutesOnHunger, 0, maxHealth);
                float newMorale = Mathf.Clamp(Mathf.Clamp(worker.Sailor.SailorStats.Morale.ValueFLOAT.Value + moraleChange*minutesOnRations, 0, maxMorale) + moraleChangeFromSailors*minutesOnHunger, 0, maxMorale);

                // A sailor forecast to die is listed only as dead, never also as sick or upset.
                if (newHealth <= 0)
                {
                    _sailorsDeadOnTravelEnd.Add(worker);
                }
                else
                {
                    if (newHealth < criticalHealth)
                    {
                        _sailorsSickOnTravelEnd.Add(worker);
                    }
                    if (newMorale <= 0)
                    {
                        _sailorsUpsetOnTravelEnd.Add(worker);
                    }
                }
            }

            // Food needed is the remaining minutes divided by TargetRationDeltaPredict, rounded
            // up, and zero under Hunger; e.g. 5000 / 60 = 83.3 gives 84.
            _foodToSpend = RationOnShip.CurrentRationModePredict.Value == RationModeID.Hunger ? 0 : Mathf.CeilToInt((float)distanceLeftInMinutes / (float)RationOnShip.TargetRationDeltaPredict.Value);

            float sailorExpChange = WorkingModeOnShip.CurrentWorkingModeParamsPredict.Value.SailorExpPerMinute;
            // Experience is a straight linear projection over the remaining minutes.
            _sailorExpToGain = sailorExpChange*distanceLeftInMinutes;
            
            ActualizeNotes();
        }

        private void ActualizeNotes()
        {
            // Removing from the end empties the collection one item at a time, raising a remove
            // notification per note; every note below is therefore created anew.
            for (int i = TravelNotes.Count - 1; i >=0; i--)
            {
                TravelNotes.RemoveAt(i);
            }
            string text = string.Empty;
            string tooltipText = string.Empty;

            // Always present; shows the remaining minutes converted to days.
            text = $"{AlvaNex.Calcs.MinutesToDays(TotalDistanceInMinutes.Value - PassedDistanceInMinutes.Value)} days of travel";
            AddEditTravelNote(WorldMap.TravelNoteID.DaysOfTravel, text, string.Empty);

            int resources = _shipResourcesHolder.TotalFoodAmount.Value;
            text = $"{_foodToSpend} food will be spent";
            // The food note appears only when some food will be spent, so it is absent under
            // Hunger.
            if (_foodToSpend > 0)
                AddEditTravelNote(WorldMap.TravelNoteID.FoodConsumption, text, string.Empty);

            // A shortage is flagged only when the reserve runs out before arrival and the ration
            // is not already Hunger.
            if (RationOnShip.FoodLeftOverInMinutesPredict.Value < TotalDistanceInMinutes.Value - PassedDistanceInMinutes.Value && RationOnShip.CurrentRationModePredict.Value != RationModeID.Hunger)
            {
                text = $"Not enough food";
                tooltipText = $"You do not have enough food to finish travel with current parameters. Consider changing rations or route to decrease food consumption.";
                AddEditTravelNote(WorldMap.TravelNoteID.NotEnoughFood, text, tooltipText);
            }
            else
                RemoveIssueIFExist(WorldMap.TravelNoteID.NotEnoughFood);

            if (_sailorsSickOnTravelEnd.Count == 0)
            {
                RemoveIssueIFExist(WorldMap.TravelNoteID.SailorWillIncapacitate);
            }
            else
            {
                text = $"{_sailorsSickOnTravelEnd.Count} sailors incapacitated";
                tooltipText = $"Following sailors would stop working (and move to infirmary) during travel due to loss of health:\n";
                // Each affected sailor gets one indented tooltip line built by
                // GetWorkplaceWithStat.
                foreach (var worker in _sailorsSickOnTravelEnd) { tooltipText += "   " + worker.GetWorkplaceWithStat() + "\n"; }

                AddEditTravelNote(WorldMap.TravelNoteID.SailorWillIncapacitate, text, tooltipText);
            }

            if (_sailorsDeadOnTravelEnd.Count == 0)
            {
                RemoveIssueIFExist(WorldMap.TravelNoteID.SailorWillDie);
            }
            else
            {
                text = $"{_sailorsDeadOnTravelEnd.Count} sailors will die";
                tooltipText = $"Following sailors would die during travel due to loss of health:\n";
                foreach (var worker in _sailorsDeadOnTravelEnd) 
                    tooltipText += "   " + worker.GetWorkplaceWithStat() + "\n";
                AddEditTravelNote(WorldMap.TravelNoteID.SailorWillDie, text, tooltipText);
            }

            if (_sailorsUpsetOnTravelEnd.Count == 0)
            {
                RemoveIssueIFExist(WorldMap.TravelNoteID.SailorWillLooseMoral);
            }
            else
            {
                text = $"{_sailorsUpsetOnTravelEnd.Count} sailors get upset";
                tooltipText = $"Following sailors would lose all their morale during travel (-2 penalty to all stats):\n";
                foreach (var worker in _sailorsUpsetOnTravelEnd) { tooltipText += worker.GetWorkplaceWithStat() + "\n"; }

                AddEditTravelNote(WorldMap.TravelNoteID.SailorWillLooseMoral, text, tooltipText);
            }
        }

        private void AddEditTravelNote(WorldMap.TravelNoteID travelNoteID, string text, string tooltipText)
        {
            // Notes are unique by ID; an existing note is updated in place instead of being
            // duplicated.
            TravelNote note = TravelNotes.FirstOrDefault(t=>t.TravelNoteID == travelNoteID);
            if (note == null)
            {
                note = new TravelNote(travelNoteID);
                // The note is added before its texts are set, so observers of the collection first
                // see it with null texts and then receive OnIssueUpdated.
                TravelNotes.Add(note);
            }
            note.UpdateTexts(text, tooltipText);
        }

        private void RemoveIssueIFExist(WorldMap.TravelNoteID travelNoteID)
        {
            // Missing notes are ignored, so this can be called whatever the current list holds.
            TravelNote note = TravelNotes.FirstOrDefault(t=>t.TravelNoteID == travelNoteID);
            if (note == null)
                return;

            TravelNotes.Remove(note);
        }
    }
}
