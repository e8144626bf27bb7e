/*
 * Runs the travel loop between map regions. Init builds a TravelData forecaster and hooks the game
 * clock. PrepareTravelTo enables forecasting, sets the route and shows the setup panel, and
 * StartTravel switches to travel mode, begins loading the destination and commits the chosen
 * rations and working mode. Each clock tick then advances TravelData, rolls the remaining travel
 * events once per whole day and finishes the trip when passed minutes reach the total. A fired
 * event runs through the encounter processor, and its end reopens the setup panel so
 * ContinueTravel can commit new settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Encounters;
using AlvaNex;
using Rations;
using Ship;
using ShipResources;
using UniRx;
using UnityEngine;
using WorkingMode;
using WorldMap;

namespace World
{
    /// <summary>
    /// Processes game process of traveling.
    /// </summary>
    public class TravelSystem : MonoBehaviour
    {
        /// <summary>
        /// Keeps the previous region until ApplyNewRegion, so during a trip it names the origin.
        /// </summary>
        public ReactiveProperty<ScenarioRegionID> CurrentRegionID {get; private set;} = new ReactiveProperty<ScenarioRegionID>();
        public ReactiveProperty<bool> IsTravelling {get; private set;} = new ReactiveProperty<bool>();
        public ScenarioRegionWrapper CurrentRegionParams  {get; private set;}
        public List<ScenarioRegionWrapper> RegionsData {get; private set;}
        public TravelData TravelData {get; private set;}
        public bool IsInTravelEvent {get; private set;}

        [SerializeField] private TravelEvent[] _allTravelEvents;

        private WorldInitializer _worldInitializer;
        private ScenarioRegionID _startRegionID;
        
        
        private EncountersData _encountersData;
        private EncounterProcessor _encounterProcessor;
        private global::Ship.ShipMotor _shipMotor;

        /// <summary>
        /// Minutes accumulated toward the next daily event roll; the remainder carries across
        /// ticks.
        /// </summary>
        private int _cumTravelMinutes;
        /// <summary>
        /// Events still able to fire this trip; StartTravel refills it from _allTravelEvents.
        /// </summary>
        private List<TravelEvent> _possibleEvents = new List<TravelEvent>();

        public event Action<bool> OnTravelSetupShow = delegate { };
        public event Action OnTravelCompleted = delegate { };

        public void Init(WorldInitializer worldInitializer, SaveSystem.WorldData worldData, List<ScenarioRegionWrapper> regionsData, EncountersData encountersData, 
            EncounterProcessor encounterProcessor, RationOnShip rationOnShip, WorkingModeOnShip workingModeOnShip, ShipSails shipSails, Sailors.WorkersRegistry workersRegistry, 
            ShipResourcesHolder shipResourcesHolder, ShipMotor shipMotor)
        {
            _worldInitializer = worldInitializer;
            _startRegionID = (ScenarioRegionID)worldData.CurrentRegionID.Value;
            RegionsData = regionsData;
            _encountersData = encountersData;
            _encounterProcessor = encounterProcessor;
            _shipMotor = shipMotor;

            TravelData = new TravelData(shipSails, workersRegistry, shipResourcesHolder, rationOnShip, workingModeOnShip);

            // Static clock event; OnDisable removes the handler and disposes TravelData's
            // subscriptions.
            GameTimeManager.OnMinutesPassed += OnMinutesPassed;
        }

        private void OnDisable()
        {
            TravelData.Clear();
            GameTimeManager.OnMinutesPassed -= OnMinutesPassed;
        }

        /// <summary>
        /// Called at start.
        /// </summary>
        public void LoadStartRegion()
        {
            //start load without travel reaching
            ScenarioRegionWrapper targetRegion = RegionsData.Find(t=>t.ScenarioRegionID == _startRegionID);
            // With a null origin SetupTravel only records the destination, which ApplyNewRegion
            // then reads.
            TravelData.SetupTravel(null, targetRegion);
            StartCoroutine(LoadNewRegion(_startRegionID, true));
        }

        /// <summary>
        /// Called from CanvasController and somewhere else to force travelling by setting travel data
        /// </summary>
        public void PrepareTravelTo(ScenarioRegionID targetRegionID)
        {
            ScenarioRegionWrapper targetRegion = RegionsData.Find(t=>t.ScenarioRegionID == targetRegionID);

            // Recalc must be enabled before SetupTravel so that its own recalc produces a distance
            // and notes.
            SetRecalcState(true);
            TravelData.SetupTravel(CurrentRegionParams, targetRegion);

            OnTravelSetupShow(true);
        }

        private void SetRecalcState(bool v)
        {
            TravelData.CanDoRecalc = v;
        }

        private void OnMinutesPassed(int minutesPassed)
        {
            if (!IsTravelling.Value)
                return;

            // Travel does not progress while the end-game screen is shown.
            if (Game.GameMode.Me.GameModeID == Game.GameModeID.EndGameScreen)
                return;

            TravelData.DoTravel(minutesPassed);
            // Arrival is checked before day counting, so the final tick never rolls an event.
            if (TravelData.PassedDistanceInMinutes.Value >= TravelData.TotalDistanceInMinutes.Value)
            {
                OnTravelComplete();
                return;
            }
                
            _cumTravelMinutes += minutesPassed;
            if (_cumTravelMinutes >= GameTime.MinutesInDay)
            {
                // Example: with a 1440-minute day, 1500 accumulated minutes give one day and 60
                // carry over.
                int daysPassed = _cumTravelMinutes / GameTime.MinutesInDay;
                _cumTravelMinutes -= daysPassed*GameTime.MinutesInDay;
               
                List<TravelEvent> eventsToFire = new List<TravelEvent>();
                for (int i = 0; i < daysPassed; i++)
                {
                    for (int j = 0; j < _possibleEvents.Count; j++)
                    {
                        // Each whole day gives every remaining event one roll with its mean time
                        // in days, so a multi-day tick can add the same event more than once.
                        if((_possibleEvents[j].MeanHoursToHappen / 24f).RollMTTH(AlvaNex.Randomizer.GetRandom))
                            eventsToFire.Add(_possibleEvents[j]);
                    }
                }

                if (eventsToFire.Count > 1)
                {
                    // Longest mean time first, so the rarest rolled event wins when several come
                    // up together.
                    eventsToFire.Sort((a, b) => b.MeanHoursToHappen.CompareTo(a.MeanHoursToHappen));
                }
                
                if (eventsToFire.Count > 0)
                {
                    // Only one event starts per tick; it leaves the pool for the rest of the trip
                    // while the others keep rolling.
                    _possibleEvents.Remove(eventsToFire[0]);
                    StartTravelEvent(eventsToFire[0].Event);
                }
            }
        }

        /// <summary>
        /// Called from SailButton
        /// </summary>
        public void StartTravel()
        {
            // Set first so clock ticks count toward the trip from now on.
            IsTravelling.Value = true;
            _cumTravelMinutes = 0;

            //add all possible encounters
            _possibleEvents.Clear();
            for (int i = 0; i < _allTravelEvents.Length; i++)
            {
                _possibleEvents.Add(_allTravelEvents[i]);
            }

            //start travel
            _shipMotor.ForceStop();
            Game.GameMode.Me.SwitchGameMode(Game.GameModeID.Travel);
            GameTimeManager.Me.TogglePause(true);
            GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.Travel);

            //update region (now or at finish)
            StartCoroutine(LoadNewRegion(TravelData.To.ScenarioRegionID));

            // Commits the predicted ration and working mode and hides the setup panel.
            ContinueTravel();
        }

        public void StartTravelEvent(WorldObjectEncountersData travelEvent)
        {
            IsInTravelEvent = true;
            //there is a single event with single encounter in it
            EncounterID encounterID = travelEvent.EncounterIslandPoints[0].EncounterChains[0].Encounters[0].EncounterID;
            EncounterParams encounterParams = _encountersData.Encounters.Find(t=>t.EncounterID == encounterID);

            //fake encounter data
            EncounterDataEntry encounterDataEntry = new EncounterDataEntry(-1, new List<byte>{0}, 
                new List<byte>{0}, new List<byte>{0}, 
                new List<int[]>{new int[1]}, new List<int[]>{new int[1]}, new List<int[]> {new int[1]});

            // EndTravelEvent is passed as the completion callback.
            _encounterProcessor.StartEncounterData(travelEvent, EndTravelEvent);
            _encounterProcessor.StartEvent(encounterDataEntry, encounterParams);
        }

        public void EndTravelEvent()
        {
            IsInTravelEvent = false;
            // Reopening the setup panel lets ration and work settings change before ContinueTravel
            // commits them.
            OnTravelSetupShow(true);
        }

        public void ContinueTravel()
        {
            TravelData.RationOnShip.ApplyPredictToCurrent();
            TravelData.WorkingModeOnShip.ApplyPredictToCurrent();
            OnTravelSetupShow(false);
            GameTimeManager.Me.TogglePause(true);
        }

        private void OnTravelComplete()
        {
            Game.GameMode.Me.SwitchGameMode(Game.GameModeID.Sailing);
            GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.Normal);
            GameTimeManager.Me.TogglePause(true, true);
            // Recalc is disabled so later prediction changes no longer rebuild travel notes.
            SetRecalcState(false);
            IsTravelling.Value = false;
            // Commits TravelData.To as the current region before listeners hear OnTravelCompleted.
            ApplyNewRegion();
            
            OnTravelCompleted();
        }

        //-------------------

        private IEnumerator LoadNewRegion(ScenarioRegionID targetRegionID, bool isStartRegion = false)
        {
            // Runs while CurrentRegionID still holds the origin, so the initializer receives the
            // real from and to pair.
            StartCoroutine(_worldInitializer.OnTravelFromToProcess(CurrentRegionID.Value, targetRegionID));
            if (isStartRegion)
                ApplyNewRegion();
            // This coroutine itself ends at once; the initializer's coroutine runs separately.
            yield break;
        }

        public void ApplyNewRegion()
        {
            Debug.Log("region applied");
            // Requires a prior SetupTravel, since the destination is taken from TravelData.To.
            CurrentRegionID.Value = TravelData.To.ScenarioRegionID;
            CurrentRegionParams = TravelData.To;
            _worldInitializer.FinishTravelProcess();
        }
    }
}
