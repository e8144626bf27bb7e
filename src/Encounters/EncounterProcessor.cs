/*
 * Runs one encounter or travel event at a time and connects it to the Ink story player.
 * InteractWithMarker or StartEncounterData pauses game time, switches to Ink mode and shows either
 * the event panel or the encounter panel. StartNextEncounterInPoint or StartEvent then chooses the
 * encounter parameters and passes a knot name, BindExternalFunctions and a finish callback to the
 * Ink controller. While the story runs, the script calls the bound functions to read and change
 * ship, crew, item, time and per-point state. These functions read CurrentEncounterProcess, which
 * the start methods fill in. OnCurrentEncounterFinish or EndTravelEvent records completion and
 * restores the game mode; Init must run before any of this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaptainExp;
using CaptainSkills;
using Combat.Naval;
using Empire;
using Game;
using Initializers;
using Interactables;
using BranoTo;
using Quests;
using Rations;
using SaveSystem;
using Sailors;
using ShipResources;
using Stats;
using Tasks;
using Traits;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Encounters
{
    /// <summary>
    /// Unity component that holds the dependencies from Init and acts as the backend for encounter
    /// stories written in Ink.
    /// </summary>
    public class EncounterProcessor : MonoBehaviour
    {

        public EncountersHolder EncountersHolder { get; private set; }
        public EncountersData EncountersData { get; private set; }
        /// <summary>
        /// Init creates this object once and reuses it for every encounter. It is filled in at each
        /// start and cleared after each finish, so the state getters and setters only make sense
        /// while a story is running.
        /// </summary>
        public EncounterInProcess CurrentEncounterProcess { get; private set; }
        public ShipResourcesHolder ShipResourcesHolder { get; private set; }
        /// <summary>
        /// Holds all known sailors, the marines group used as the acting party, and the actors
        /// list. Many bound functions pass straight through to it.
        /// </summary>
        public EncountersSquad EncountersSquad { get; private set; }

        private ResourcesCollectionSO _resourcesCollection;
        private World.MarkersSpotsDistanceChecker _markersSpotsDistanceChecker;
        private WorkersRegistry _workersRegistry;
        private WorkplacesRegistry _workplacesRegistry;
        private SailorsInitializer _sailorsInitializer;
        private InteractableObjectsRegistry _interactableObjectsRegistry;
        /// <summary>
        /// Set only by InteractWithMarker and reset to null by EndInteraction.
        /// StartNextEncounterInPoint uses it to find both the saved entry and the prefab's
        /// encounter chains.
        /// </summary>
        private World.WorldObjectMarker _interactedMarker;
        /// <summary>
        /// Data for the current interaction. IsEvent on this object chooses between the event path
        /// and the encounter path in almost every method below.
        /// </summary>
        private WorldObjectEncountersData _worldObjectEncountersData;
        private InkEncounterController _inkEncounterController;
        private EmpiresFury _empiresFury;
        private CaptainExp.CaptainExp _captainExp;
        private CaptainSkillsHolder _captainSkillsHolder;
        private ShipStatsModifier _shipStatsModifier;
        private RationOnShip _rationOnShip;
        private World.TravelSystem _travelSystem;
        private World.MarkerData[] _allMarkersData;
        private GUIEncounters _guiEncounters;
        private GUIInk _guiInkEvents;

        /// <summary>
        /// Returned unchanged to the script through backend_get_ship_name.
        /// </summary>
        private string _shipName;

        /// <summary>
        /// Fires once for each single item taken from a squad member in SpendItem, always with a
        /// count of 1. It starts as an empty lambda, so Invoke needs no null check.
        /// </summary>
        public Action<InteractableObjectID, TaskWorker, int> OnSpendItem = (a, b, c) => { };

        /// <summary>
        /// IsEncounterCompleted checks every decimal digit of a point's features state against this
        /// value.
        /// </summary>
        private int _completedFeatureFlag = 3;
        private string _finishKnot = "finish_mini_quest";

        /// <summary>
        /// Given only on the event path. EndInteraction and EndTravelEvent invoke it when the event
        /// closes.
        /// </summary>
        private Action _eventInTravelCompleteCallback;

        /// <summary>
        /// Each of these three flags caches a tutorial quest step. The step keeps being iterated
        /// until it returns true, and after that it is not called again.
        /// </summary>
        private bool _goalCompleted_StartEncounter;
        private bool _goalCompleted_FinishEncounter;
        private bool _goalCompleted_ReturnToShip;

        /// <summary>
        /// Saved before the switch to Ink mode so that EndTravelEvent can return to the mode that
        /// was active before. EndInteraction always switches to Sailing instead.
        /// </summary>
        private GameModeID _gameModeIDOnEncounterStart;

        /// <summary>
        /// Stores the dependencies, initializes both GUIs with this processor, creates the squad
        /// and the process object, and then restores each sailor's desired items from save data.
        /// The methods below rely on all of this being done first.
        /// </summary>
        public void Init(EncountersHolder encountersHolder, EncountersData encountersData, InkEncounterController inkEncounterController,
            SailorsData sailorsData,
            WorkersRegistry workersRegistry, WorkplacesRegistry workplacesRegistry,
            ShipResourcesHolder shipResourcesHolder, ResourcesCollectionSO resourcesCollection, World.MarkersSpotsDistanceChecker markersSpotsDistanceChecker,
            SailorsInitializer sailorsInitializer, InteractableObjectsRegistry interactableObjectsRegistry, EmpiresFury empiresFury, CaptainExp.CaptainExp captainExp,
            string shipName, CaptainSkillsHolder captainSkillsHolder, ShipStatsModifier shipStatsModifier, RationOnShip rationOnShip,
            EncountersTooltipsData encountersTooltipsData, World.TravelSystem travelSystem, World.MarkerData[] allMarkersData,
            TraitsCollectionSO traitsCollection, GUIEncounters guiEncounters, GUIInk guiInkEvents)
        {
            EncountersHolder = encountersHolder;
            EncountersData = encountersData;

            ShipResourcesHolder = shipResourcesHolder;
            _resourcesCollection = resourcesCollection;
            _markersSpotsDistanceChecker = markersSpotsDistanceChecker;
            _workersRegistry = workersRegistry;
            _workplacesRegistry = workplacesRegistry;
            _sailorsInitializer = sailorsInitializer;
            _interactableObjectsRegistry = interactableObjectsRegistry;
            _empiresFury = empiresFury;
            _shipName = shipName;
            _captainExp = captainExp;
            _captainSkillsHolder = captainSkillsHolder;
            _shipStatsModifier = shipStatsModifier;
            _rationOnShip = rationOnShip;

            _travelSystem = travelSystem;
            _allMarkersData = allMarkersData;

            _guiInkEvents = guiInkEvents;
            _guiInkEvents.Init(this);
            // The event panel gets the same tooltip sources as the encounter GUI in the next
            // lines, so tooltips inside Ink text can show workers and ship resources.
            _guiInkEvents.InitTextMeshProTooltip(workersRegistry, encountersTooltipsData, shipResourcesHolder);

            _inkEncounterController = inkEncounterController;
            // The squad is created here rather than injected. Every call to Init replaces the
            // previous squad, along with the sailors and item choices it held.
            EncountersSquad = new EncountersSquad(workersRegistry, workplacesRegistry, shipResourcesHolder, resourcesCollection, traitsCollection);
            CurrentEncounterProcess = new EncounterInProcess();

            _guiEncounters = guiEncounters;
            _guiEncounters.Init(this, workersRegistry, encountersTooltipsData, shipResourcesHolder);

            // The save arrays are treated as parallel: the first-slot array sets the loop count,
            // and the unique ID, alive state and second-slot arrays are read at the same index i.
            for (int i = 0; i < sailorsData.SailorsItemIDsInFirstSlot.Value.Length; i++)
            {
                // Index 0 is always skipped.
                if (i == 0)
                    continue;
                // Dead sailors are skipped, so their saved item choices are not restored.
                if (sailorsData.SailorsAliveStates.Value[i] == SaveSystemHelpers.BoolID.False)
                    continue;

                // The sailor is looked up by the saved unique ID, and both desired-item slots are
                // set from the raw saved numbers cast back to InteractableObjectID.
                EncountersSquad.AllSailors[sailorsData.SailorsUniqueIDs.Value[i]]
                               .SetDesiredItem_First((InteractableObjectID)sailorsData.SailorsItemIDsInFirstSlot.Value[i]);
                EncountersSquad.AllSailors[sailorsData.SailorsUniqueIDs.Value[i]]
                               .SetDesiredItem_Second((InteractableObjectID)sailorsData.SailorsItemIDsInSecondSlot.Value[i]);
            }
        }

        /// <summary>
        /// Clears the squad whenever the component is disabled. Init builds it again on the next
        /// initialization.
        /// </summary>
        private void OnDisable()
        {
            EncountersSquad.Clear();
        }


        /// <summary>
        /// Remembers the marker for the later point and chain lookups. The explicit cast throws
        /// InvalidCastException if the marker's prefab is not a WorldObjectWithEncounterData.
        /// </summary>
        public void InteractWithMarker(World.WorldObjectMarker marker)
        {
            _interactedMarker = marker;
            StartEncounterData(((World.WorldObjectWithEncounterData) _interactedMarker.WorldObjectParams.WorldObjectPrefab).EncountersData);
        }

        /// <summary>
        /// Common entry point for markers and travel events. The optional callback is only used
        /// when the data is an event.
        /// </summary>
        public void StartEncounterData(WorldObjectEncountersData worldObjectWithEncounterData, Action callbackOnComplete = null)
        {
            // Refreshes the squad before any story can read or change sailors.
            EncountersSquad.UpdateSailors();

            _gameModeIDOnEncounterStart = Game.GameMode.Me.GameModeID;

            // EndInteraction later calls TogglePause(true, false) to undo this pause.
            GameTimeManager.Me.TogglePause(true, true);
            Game.GameMode.Me.SwitchGameMode(GameModeID.Ink);
            // Disposes the controller before Init is called again below, because each path points
            // it at a different Ink panel.
            _inkEncounterController.Dispose();

            _worldObjectEncountersData = worldObjectWithEncounterData;

            // Events use the standalone Ink panel. Without a callback, point 0 starts at once.
            // With a callback, nothing starts here; StartEvent starts an event with its own entry
            // and parameters and ends through EndTravelEvent, which invokes the callback.
            if (_worldObjectEncountersData.IsEvent)
            {
                _eventInTravelCompleteCallback = callbackOnComplete;

                _inkEncounterController.Init(_guiInkEvents);
                _guiInkEvents.Show();

                if (_eventInTravelCompleteCallback == null)
                    StartNextEncounterInPoint(0);
            }
            else
            {
                // Encounters use the Ink panel inside the encounter GUI. Only the GUI is shown
                // here, and the encounter itself starts when StartNextEncounterInPoint is called
                // with a chosen point.
                _inkEncounterController.Init(_guiEncounters.GUIInk);
                _guiEncounters.Show(_interactedMarker, _worldObjectEncountersData);
            }
        }



        /// <summary>
        /// Closes a marker interaction or an event. It needs _worldObjectEncountersData to still be
        /// set on entry, because it reads IsEvent before clearing it.
        /// </summary>
        public void EndInteraction()
        {
            // The return-to-ship tutorial step is iterated on every close until it reports true
            // once.
            if (!_goalCompleted_ReturnToShip)
                _goalCompleted_ReturnToShip = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_ReturnToTheShip);

            if (_worldObjectEncountersData.IsEvent)
            {
                _guiInkEvents.Hide();
                _eventInTravelCompleteCallback?.Invoke();
            }

            _interactedMarker = null;
            // Always returns to Sailing, whatever mode was active when the encounter started.
            Game.GameMode.Me.SwitchGameMode(GameModeID.Sailing);
            _worldObjectEncountersData = null;
            GameTimeManager.Me.TogglePause(true, false);
        }

        /// <summary>
        /// Finish callback for StartEvent. Unlike EndInteraction, it does not unpause time or clear
        /// the marker, and it restores the saved mode instead of Sailing.
        /// </summary>
        private void EndTravelEvent()
        {
            _guiInkEvents.Hide();
            _eventInTravelCompleteCallback?.Invoke();

            _worldObjectEncountersData = null;
            CurrentEncounterProcess.Clear();
            Game.GameMode.Me.SwitchGameMode(_gameModeIDOnEncounterStart);
        }

        /// <summary>
        /// Plays the next unplayed encounter in the chain for the given map point. pointID indexes
        /// the prefab's island points, and its inner index (from InnerPointIDIndex) addresses the
        /// saved per-point state.
        /// </summary>
        public void StartNextEncounterInPoint(byte pointID)
        {
            EncountersSquad.IsCurrentEncounterEvent = _worldObjectEncountersData.IsEvent;
            if (!_goalCompleted_StartEncounter)
            {
                _goalCompleted_StartEncounter = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_StartEncounter);
            }

            // The saved entry is keyed by the marker's MarkerData, so the marker must have been
            // set by InteractWithMarker.
            CurrentEncounterProcess.EncounterDataEntry = EncountersHolder.EncounterDataEntries[_interactedMarker.MarkerData];
            CurrentEncounterProcess.PointID = pointID;
            CurrentEncounterProcess.InnerPointID = CurrentEncounterProcess.EncounterDataEntry.InnerPointIDIndex(pointID);

            // The saved entry decides which chain this point uses, and the prefab supplies the
            // encounters in that chain.
            int encounterChainID = CurrentEncounterProcess.EncounterDataEntry.GetEncounterChainID(CurrentEncounterProcess.InnerPointID);
            EncounterChain encounterChain = null;
            World.WorldObjectWithEncounterData worldObjectWithEncounterData = _interactedMarker.WorldObjectParams.WorldObjectPrefab as World.WorldObjectWithEncounterData;
            if (worldObjectWithEncounterData != null)
                encounterChain = worldObjectWithEncounterData.EncountersData.EncounterIslandPoints[pointID].EncounterChains[encounterChainID];
            // Per-point counter that OnCurrentEncounterFinish advances after each completed
            // encounter. For example, if a chain has 3 encounters and the counter is 3, the check
            // below logs and returns without starting anything.
            byte encounterToPlay = CurrentEncounterProcess.EncounterDataEntry.GetNextEncounterToPlayID(CurrentEncounterProcess.InnerPointID).Value;
            if (encounterToPlay >= encounterChain.Encounters.Length)
            {
                Debug.LogError($"Encounter chain is finished in {_interactedMarker.Name} Point {pointID}");
                return;
            }

            EncounterID encounterID = encounterChain.Encounters[encounterToPlay].EncounterID;
            // Matches the chain slot's EncounterID against the global encounter list. If nothing
            // matches, the method returns without logging and without changing the GUI.
            CurrentEncounterProcess.EncounterParams = EncountersData.Encounters
                                                                    .Find(t => t.EncounterID == encounterID);

            if (CurrentEncounterProcess.EncounterParams == null)
                return;

            // A knot name is required, because it is the entry point the Ink controller starts
            // from.
            if (CurrentEncounterProcess.EncounterParams.QuestKnotName == string.Empty)
            {
                Debug.LogError($"Knot not set in {CurrentEncounterProcess.EncounterParams.EncounterID}");
                return;
            }

            // Only encounters touch the encounter GUI. Other encounters are blocked while this one
            // plays, and the current one is highlighted.
            if (!_worldObjectEncountersData.IsEvent)
            {
                _guiEncounters.BlockEncounters(true, true);
                _guiEncounters.HighlightCurrentEncounterInChain(pointID, encounterToPlay);
            }

            // OnCurrentEncounterFinish is the finish callback here, so completion bookkeeping
            // happens only on this path.
            _inkEncounterController.StartEncounter(CurrentEncounterProcess.EncounterParams.QuestKnotName, BindExternalFunctions,
                                                   OnCurrentEncounterFinish, CurrentEncounterProcess.EncounterParams.SpriteAvailable,
                                                   CurrentEncounterProcess.EncounterParams.Name, CurrentEncounterProcess.EncounterParams.Description);
        }

        /// <summary>
        /// Starts an event with an explicit entry and parameters instead of looking them up through
        /// the marker. It always uses point 0. It reads _worldObjectEncountersData.IsEvent, so
        /// StartEncounterData must have run first.
        /// </summary>
        public void StartEvent(EncounterDataEntry encounterDataEntry, EncounterParams encounterParams)
        {
            EncountersSquad.IsCurrentEncounterEvent = _worldObjectEncountersData.IsEvent;

            CurrentEncounterProcess.EncounterDataEntry = encounterDataEntry;
            CurrentEncounterProcess.PointID = 0;
            CurrentEncounterProcess.InnerPointID = CurrentEncounterProcess.EncounterDataEntry.InnerPointIDIndex(0);
            CurrentEncounterProcess.EncounterParams = encounterParams;

            if (CurrentEncounterProcess.EncounterParams.QuestKnotName == string.Empty)
            {
                Debug.LogError($"Knot not set in {CurrentEncounterProcess.EncounterParams.EncounterID}");
                return;
            }

            // EndTravelEvent is the finish callback, so an event started here does not advance
            // chain counters or completion states.
            _inkEncounterController.StartEncounter(CurrentEncounterProcess.EncounterParams.QuestKnotName, BindExternalFunctions,
                                                   EndTravelEvent, CurrentEncounterProcess.EncounterParams.SpriteAvailable,
                                                   CurrentEncounterProcess.EncounterParams.Name, CurrentEncounterProcess.EncounterParams.Description);
        }

        /// <summary>
        /// Passed to StartEncounter as a callback. Each string is the function name the Ink script
        /// calls, so renaming either side breaks that call in the story.
        /// </summary>
        private void BindExternalFunctions()
        {
            _inkEncounterController.BindExternalFunction("get_features_data", GetEncounterFeaturesState);
            _inkEncounterController.BindExternalFunction("save_features_data", SetEncounterFeaturesState);
            _inkEncounterController.BindExternalFunction("save_attitude", SetEncounterAttitudeState);
            _inkEncounterController.BindExternalFunction("load_attitude", GetEncounterAttitudeState);
            _inkEncounterController.BindExternalFunction("get_random_seed", GetRandomSeed);
            // The script passes ints that are cast to ushort. Outside 0..65535 the value wraps;
            // for example, -1 becomes 65535.
            _inkEncounterController.BindExternalFunction("backend_add_empire_fury", (int v) => { _empiresFury.AddFury((ushort) v, ""); });
            _inkEncounterController.BindExternalFunction("backend_add_sailors_exp", EncountersSquad.AddExpToSailors);
            _inkEncounterController.BindExternalFunction("backend_add_captain_exp", (int v) => { _captainExp.AddExp((ushort) v); });
            _inkEncounterController.BindExternalFunction("backend_get_ship_name", () => { return _shipName; });
            // The day comes from the global game clock, not from encounter state.
            _inkEncounterController.BindExternalFunction("get_current_day", GetCurrentDay);
            _inkEncounterController.BindExternalFunction("has_completed_pale_islands_renegades", IsRenegadesQuestCompleted);
            _inkEncounterController.BindExternalFunction("has_destroyed_fort_in_naval_combat", IsFortDestroyedInCombat);
            _inkEncounterController.BindExternalFunction("backend_captain_has_skill", CaptainHasSkill);
            _inkEncounterController.BindExternalFunction("backend_discover_location", DiscoverRandomMarkers);
            _inkEncounterController.BindExternalFunction("backend_damage_ship_hull", DamageHull);
            _inkEncounterController.BindExternalFunction("backend_damage_ship_sails", DamageSails);
            _inkEncounterController.BindExternalFunction("backend_damage_ship_guns", DamageGuns);
            _inkEncounterController.BindExternalFunction("backend_damage_ship_hull_relative_value", DamageHullRelativeValue);
            _inkEncounterController.BindExternalFunction("backend_damage_ship_sails_relative_value", DamageSailsRelativeValue);
            _inkEncounterController.BindExternalFunction("backend_damage_ship_guns_relative_value", DamageGunsRelativeValue);
            _inkEncounterController.BindExternalFunction("get_ship_hull_relative_value", GetHullHpRelative);
            _inkEncounterController.BindExternalFunction("get_ship_guns_relative_value", GetGunsHpRelative);
            _inkEncounterController.BindExternalFunction("get_ship_sails_relative_value", GetSailsHpRelative);
            _inkEncounterController.BindExternalFunction("backend_get_total_skill", EncountersSquad.GetSailorsSummarySkill);
            _inkEncounterController.BindExternalFunction("backend_get_best_sailor_skill", EncountersSquad.GetBestSailorSkill);
            _inkEncounterController.BindExternalFunction("backend_get_sailor_names", EncountersSquad.GetSailorsNames);
            _inkEncounterController.BindExternalFunction("backend_get_group_size", EncountersSquad.GetGroupSize);
            // From here the squad methods change sailors directly, so the story's effects apply to
            // the live crew as soon as they are called.
            _inkEncounterController.BindExternalFunction("backend_kill_sailors", EncountersSquad.KillSailors);
            _inkEncounterController.BindExternalFunction("backend_change_morale", EncountersSquad.ChangeSailorsMorale);
            _inkEncounterController.BindExternalFunction("backend_change_health", EncountersSquad.ChangeSailorsHealth);
            _inkEncounterController.BindExternalFunction("backend_change_loyalty", EncountersSquad.ChangeSailorsLoyalty);
            _inkEncounterController.BindExternalFunction("backend_give_trait", EncountersSquad.GiveTraitTo);
            _inkEncounterController.BindExternalFunction("deal_damage_to_random_sailors", EncountersSquad.DamageRandomSailors);
            _inkEncounterController.BindExternalFunction("backend_incapacitate_sailors", EncountersSquad.IncapacitateSailors);
            _inkEncounterController.BindExternalFunction("save_attempts", SetEncounterAttemptsState);
            _inkEncounterController.BindExternalFunction("load_attempts", GetEncounterAttemptsState);
            _inkEncounterController.BindExternalFunction("backend_gain_item", GainItem);
            _inkEncounterController.BindExternalFunction("backend_spend_item", SpendItem);
            _inkEncounterController.BindExternalFunction("check_item_storage", HasItem);
            _inkEncounterController.BindExternalFunction("get_item_price", GetItemPrice);
            _inkEncounterController.BindExternalFunction("get_crew_size", GetSailorsNumber);
            _inkEncounterController.BindExternalFunction("get_crew_free_slots", GetAvailableSailorsSlots);
            _inkEncounterController.BindExternalFunction("backend_generate_new_sailor", HireSailors);
            _inkEncounterController.BindExternalFunction("get_amount_of_food_in_storage", TotalFoodOnShip);
            _inkEncounterController.BindExternalFunction("get_food_daily_consumption", DailyFoodConsumption);
            _inkEncounterController.BindExternalFunction("get_current_rations_mode", CurrentRationsMode);
            _inkEncounterController.BindExternalFunction("backend_spend_food", SpendFood);
            // Sets the actors list, the same list HireSailors replaces with newly hired sailors.
            _inkEncounterController.BindExternalFunction("backend_set_actor", EncountersSquad.SetRandomSailorsAsActors);
            _inkEncounterController.BindExternalFunction("backend_check_presence_in_region", CheckPresenceInRegion);
            _inkEncounterController.BindExternalFunction("backend_skip_days", SkipDays);
            // The boarding functions read the static boarding data held by CombatHandler, so they
            // only return meaningful values while a boarding is set up.
            _inkEncounterController.BindExternalFunction("boarding_get_ship_type", Boarding_GetEnemyType);
            _inkEncounterController.BindExternalFunction("boarding_get_ship_distance", Boarding_GetDistance);
            _inkEncounterController.BindExternalFunction("boarding_get_ship_speed", Boarding_GetShipSpeed);
            _inkEncounterController.BindExternalFunction("boarding_has_grapeshot_in_guns", Boarding_HasGrapeshotInGuns);
            _inkEncounterController.BindExternalFunction("boarding_enemy_relative_hull_value", Boarding_GetEnemyRelativeHullValue);
            _inkEncounterController.BindExternalFunction("backend_boarding_set_enemy_sailors_sleft", Boarding_SetEnemySailorsLeft);
            _inkEncounterController.BindExternalFunction("backend_get_disloyal_sailors_amount", GetDisloyalSailorsAmount);
            _inkEncounterController.BindExternalFunction("backend_set_all_sailors_as_actors_based_on_loyalty", EncountersSquad.SetAllSailorsAsActorsBasedOnLoyalty);
            _inkEncounterController.BindExternalFunction("backend_get_sailors_loyalty", EncountersSquad.GetSailorsLoyalty);
        }

        /// <summary>
        /// Reads the features value for the current inner point. IsEncounterCompleted reads the
        /// same value digit by digit.
        /// </summary>
        public object GetEncounterFeaturesState()
            => CurrentEncounterProcess.EncounterDataEntry.GetEncounterFeaturesState(CurrentEncounterProcess.InnerPointID);

        /// <summary>
        /// The script writes the whole features value at once. Completion later depends on every
        /// decimal digit of this value.
        /// </summary>
        public void SetEncounterFeaturesState(int v)
            => CurrentEncounterProcess.EncounterDataEntry.SetEncounterFeaturesState(CurrentEncounterProcess.InnerPointID, v);

        public object GetEncounterAttitudeState()
            => CurrentEncounterProcess.EncounterDataEntry.GetEncounterAttitudeState(CurrentEncounterProcess.InnerPointID);

        public void SetEncounterAttitudeState(int v)
            => CurrentEncounterProcess.EncounterDataEntry.SetEncounterAttitudeState(CurrentEncounterProcess.InnerPointID, v);

        /// <summary>
        /// The attempts state is stored per inner point, like the features and attitude states.
        /// </summary>
        public object GetEncounterAttemptsState()
            => CurrentEncounterProcess.EncounterDataEntry.GetEncounterAttemptsState(CurrentEncounterProcess.InnerPointID);

        public void SetEncounterAttemptsState(int v)
            => CurrentEncounterProcess.EncounterDataEntry.SetEncounterAttemptsState(CurrentEncounterProcess.InnerPointID, v);

        /// <summary>
        /// Adds the item to ship storage and returns the amount actually added, which may be
        /// doubled. Only planks, iron ingots and resources tagged Edible can be doubled. The chance
        /// is 0.1 for each sailor in AllSailors who is a Pathfinder with Perception of 5 or more;
        /// for example, 3 such sailors give a chance of 0.3. The "is var" pattern always matches
        /// and only captures the value. The sailor count is skipped when the item cannot be
        /// doubled.
        /// </summary>
        public object GainItem(string itemStringID, int amount)
        {
            InteractableObjectID itemID = _resourcesCollection.ItemStringToID(itemStringID);
            if ((itemID == InteractableObjectID.Plank || itemID == InteractableObjectID.IronIngot ||
                 _resourcesCollection.Resources.Find(t => t.InteractableObjectType == itemID).ResourceOptions.Tags.Contains(ResourceTags.Edible))
            && EncountersSquad.AllSailors.Count(t => t.Value.Sailor.SailorStats.SailorSpecializationParams.Value != null
                                                  && t.Value.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID == SailorSpecializationID.Pathfinder
                                                  && t.Value.Sailor.SailorAttributes.Perception.Value >= 5) * .1f is var chance
            && AlvaNex.Randomizer.GetRandom(0, 1f) < chance)
                amount *= 2;

            ShipResourcesHolder.AddResource(itemID, amount);
            return amount;
        }

        /// <summary>
        /// With inSquad set, counts matching items held in the two slots of each marine, one per
        /// slot. For example, a marine holding the item in both slots counts as 2. Otherwise
        /// returns the ship storage amount.
        /// </summary>
        private object HasItem(bool inSquad, string itemStringID)
        {
            int shipItemAmount = 0;
            InteractableObjectID itemID = _resourcesCollection.ItemStringToID(itemStringID);
            if (inSquad)
            {
                foreach (var actor in EncountersSquad.Marines.WorkersAssigned)
                {
                    if (actor.Value == null)
                        continue;

                    if (EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].AssignedItem_First.Value == itemID)
                        shipItemAmount++;
                    if (EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].AssignedItem_Second.Value == itemID)
                        shipItemAmount++;
                }
            }
            else
                shipItemAmount = ShipResourcesHolder.AllResourcesAmount[itemID].Value;

            return shipItemAmount;
        }

        /// <summary>
        /// With inSquad set, removes items one slot at a time from marines until amount have been
        /// used, and returns the number used, which can be less than amount. Otherwise returns
        /// whatever TakeResource on ship storage returns.
        /// </summary>
        private object SpendItem(bool inSquad, string itemStringID, int amount)
        {
            InteractableObjectID itemID = _resourcesCollection.ItemStringToID(itemStringID);
            if (inSquad)
            {
                int used = 0;
                foreach (var actor in EncountersSquad.Marines.WorkersAssigned)
                {
                    if (actor.Value == null)
                        continue;

                    if (EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].AssignedItem_First.Value == itemID)
                    {
                        // Clears both the assigned and the desired item so the slot is not filled
                        // again. Ship storage also drops by one for each item used.
                        EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].AssignedItem_First.Value = (InteractableObjectID) 0;
                        EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].SetDesiredItem_First(InteractableObjectID.None);
                        ShipResourcesHolder.TakeResource(itemID, 1);
                        used++;
                        OnSpendItem.Invoke(itemID, actor.Value, 1);

                        // This break leaves the whole foreach, not just the current marine, so the
                        // second slot is not checked once the target is met.
                        if (used == amount)
                            break;
                    }
                    if (EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].AssignedItem_Second.Value == itemID)
                    {
                        EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].AssignedItem_Second.Value = (InteractableObjectID) 0;
                        EncountersSquad.AllSailors[actor.Value.Sailor.UniqueID].SetDesiredItem_Second(InteractableObjectID.None);
                        ShipResourcesHolder.TakeResource(itemID, 1);
                        used++;
                        OnSpendItem.Invoke(itemID, actor.Value, 1);

                        if (used == amount)
                            break;
                    }
                }

                return used;
            }
            else
                return ShipResourcesHolder.TakeResource(itemID, amount);
        }

        /// <summary>
        /// Price comes from the first resource entry whose type matches the parsed item ID.
        /// </summary>
        private object GetItemPrice(string itemStringID)
        {
            InteractableObjectID itemID = _resourcesCollection.ItemStringToID(itemStringID);
            return _resourcesCollection.Resources.Find(t => t.InteractableObjectType == itemID).ResourceOptions.Price;
        }

        private object GetCurrentDay()
        {
            return GameTimeManager.Me.GameTime.Day;
        }

        private object IsRenegadesQuestCompleted()
        {
            return QuestsAccessor.CompletionStateScenarioQuest(QuestScenarioID.S_PI_FindRenegades);
        }

        /// <summary>
        /// Maps the script's category string to world object IDs. An unknown string adds no IDs,
        /// and the method returns without doing anything.
        /// </summary>
        public void DiscoverRandomMarkers(string markerType, int amount)
        {
            var worldObjectsIDs = new List<World.WorldObjectID>();
            if (markerType == "treasure")
                worldObjectsIDs.Add(World.WorldObjectID.Chest);
            if (markerType == "barrel")
                worldObjectsIDs.Add(World.WorldObjectID.Barrel);
            if (markerType == "marooned_sailor")
                worldObjectsIDs.Add(World.WorldObjectID.SailorOnRaft);
            if (markerType == "point_of_interest")
            {
                worldObjectsIDs.Add(World.WorldObjectID.TradingPort_0);
                worldObjectsIDs.Add(World.WorldObjectID.TradingPort_1);
                worldObjectsIDs.Add(World.WorldObjectID.Hut_0);
                worldObjectsIDs.Add(World.WorldObjectID.ShipWreck_0);
                worldObjectsIDs.Add(World.WorldObjectID.Natives_0);
                worldObjectsIDs.Add(World.WorldObjectID.Clams_0);
                worldObjectsIDs.Add(World.WorldObjectID.Fruits_0);
                worldObjectsIDs.Add(World.WorldObjectID.RepairNatural_0);
                worldObjectsIDs.Add(World.WorldObjectID.RepairAbandonedDocks_0);
                worldObjectsIDs.Add(World.WorldObjectID.RepairDryDock_0);
                worldObjectsIDs.Add(World.WorldObjectID.BigTuna_0);
                worldObjectsIDs.Add(World.WorldObjectID.TimberRafts_0);
                worldObjectsIDs.Add(World.WorldObjectID.Richman_0);
                worldObjectsIDs.Add(World.WorldObjectID.ImperialColonySmall_0);
                worldObjectsIDs.Add(World.WorldObjectID.ImperialColonyBig_0);
                worldObjectsIDs.Add(World.WorldObjectID.FortEncounter_0);
                worldObjectsIDs.Add(World.WorldObjectID.ExtraDisembarkOuterDog_0);
                worldObjectsIDs.Add(World.WorldObjectID.ExtraDisembarkFrontierCupcake_0);
                worldObjectsIDs.Add(World.WorldObjectID.ExtraDisembarkSmugglersCupcake_0);
            }

            if (worldObjectsIDs.Count == 0)
                return;

            int found = 0;
            // Takes the first unexplored markers of the matching types in the enumeration order of
            // MarkerSpotsInRegion. For example, "barrel" with amount 2 stops after two unexplored
            // barrels. An amount of 0 or less discovers nothing.
            foreach (var marker in _markersSpotsDistanceChecker.MarkerSpotsInRegion)
            {
                if (found >= amount)
                    return;

                if (!marker.Value.WasExploredAtLeastOnce && worldObjectsIDs.Contains(marker.Key.WorldObjectParams.WorldObjectID))
                {
                    Debug.Log("Discovering " + marker.Value.WorldObjectMarker.Name);
                    // The active flag is raised and then lowered around setting the explored flag,
                    // so the marker ends up inactive.
                    marker.Value.IsActive.Value = true;
                    marker.Value.WasExploredAtLeastOnce = true;
                    marker.Value.IsActive.Value = false;
                    found += 1;
                }
            }
        }

        private object GetAvailableSailorsSlots()
        {
            // Maximum sailors minus alive workers minus one. For example, a maximum of 10 with 6
            // alive workers returns 3.
            return _workersRegistry.MAX_SAILORS.Value - _workersRegistry.AliveWorkers.Count - 1;
        }

        private object GetSailorsNumber()
        {
            // Alive worker count minus one.
            return _workersRegistry.AliveWorkers.Count - 1;
        }

        /// <summary>
        /// Returns an error message for the story, or an empty string on success. With a maximum of
        /// 10 and 6 alive workers, amount 3 passes because 5 + 3 = 8 &lt; 10, while amount 5 is
        /// refused because 10 &gt;= 10.
        /// </summary>
        private string HireSailors(string backgroundName, int amount)
        {
            if (_workersRegistry.AliveWorkers.Count - 1 + amount >= _workersRegistry.MAX_SAILORS.Value)
                return "Not enough free slots of new sailors!";

            _sailorsInitializer.AddNewSailorInGameFromQuest(amount, backgroundName, _interactableObjectsRegistry);
            // The actors list is replaced by the new sailors, taken as the last amount entries of
            // AliveWorkers.
            EncountersSquad.Actors.Clear();
            for (int i = 1; i <= amount; i++)
                EncountersSquad.AddSailorToActors(_workersRegistry.AliveWorkers[_workersRegistry.AliveWorkers.Count - i].Sailor.UniqueID);
            return "";
        }

        /// <summary>
        /// Matches the skill by its Ink key. An unknown key returns false instead of failing.
        /// </summary>
        private object CaptainHasSkill(string skillKey)
        {
            CaptainSkill captainSkill = _captainSkillsHolder.CaptainSkills.Find(t => t.CaptainSkillParams.InkKey == skillKey);
            if (captainSkill == null)
                return false;

            return captainSkill.ReceivedState.Value;
        }

        /// <summary>
        /// The incoming value is first passed through ApplyRepairBonusFromCaptainSkill and then
        /// negated. A positive value damages the ship, and a value of 0 or below repairs it.
        /// </summary>
        private object DamageHull(int damage)
        {
            damage = ApplyRepairBonusFromCaptainSkill(damage);
            return _shipStatsModifier.ModifyHull(-damage);
        }

        private object DamageSails(int damage)
        {
            damage = ApplyRepairBonusFromCaptainSkill(damage);
            return _shipStatsModifier.ModifySails(-damage);
        }

        private object DamageGuns(int damage)
        {
            damage = ApplyRepairBonusFromCaptainSkill(damage);
            return _shipStatsModifier.ModifyGuns(-damage);
        }

        /// <summary>
        /// The relative variants take a percentage: damage 20 becomes -0.2, and -30 becomes +0.3
        /// before the repair bonus.
        /// </summary>
        private object DamageHullRelativeValue(int damage)
        {
            damage = ApplyRepairBonusFromCaptainSkill(damage);
            return _shipStatsModifier.ModifyHullRelativeValue(-(float)damage / 100);
        }

        private object DamageSailsRelativeValue(int damage)
        {
            damage = ApplyRepairBonusFromCaptainSkill(damage);
            return _shipStatsModifier.ModifySailsRelativeValue(-(float)damage / 100);
        }

        private object DamageGunsRelativeValue(int damage)
        {
            damage = ApplyRepairBonusFromCaptainSkill(damage);
            return _shipStatsModifier.ModifyGunsRelativeValue(-(float)damage / 100);
        }

        /// <summary>
        /// Only values of 0 or below, which are repairs, are scaled. If the Repair_Efficiency_Bonus
        /// skill has been received, the value is multiplied by 3 and then divided by 2 with integer
        /// division. For example, -10 becomes -15 and -5 becomes -7, because C# truncates toward
        /// zero. Positive damage is returned unchanged.
        /// </summary>
        private int ApplyRepairBonusFromCaptainSkill(int damage)
        {
            if (damage <= 0)
            {
                var effectiveness = _captainSkillsHolder.CaptainSkills.Find(t => t is Repair_Efficiency_Bonus) as Repair_Efficiency_Bonus;
                if (effectiveness.ReceivedState.Value)
                    return damage * 3 / 2;
            }

            return damage;
        }

        private object GetHullHpRelative()
        {
            return _shipStatsModifier.GetHullRelativeHp();
        }

        private object GetSailsHpRelative()
        {
            return _shipStatsModifier.GetSailsRelativeHp();
        }

        private object GetGunsHpRelative()
        {
            return _shipStatsModifier.GetGunsRelativeHp();
        }

        /// <summary>
        /// Returns the current UTC tick count, so each call gives a different seed.
        /// </summary>
        private object GetRandomSeed()
            => DateTime.UtcNow.Ticks;

        private object TotalFoodOnShip()
            => ShipResourcesHolder.TotalFoodAmount.Value;


        private object CurrentRationsMode()
            => (int) _rationOnShip.CurrentRationMode.Value;

        private object DailyFoodConsumption(int rationModeID)
            => _rationOnShip.DailyFoodConsumption((RationModeID) rationModeID);

        /// <summary>
        /// Calls EatNextFood up to amount times and stops early once total food is 0. How much food
        /// each call removes depends on RationOnShip.
        /// </summary>
        private void SpendFood(int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                if (ShipResourcesHolder.TotalFoodAmount.Value == 0)
                    break;
                _rationOnShip.EatNextFood();
            }
        }

        /// <summary>
        /// Compares the script's string to the current region ID's ToString with ordinal,
        /// case-sensitive equality.
        /// </summary>
        private object CheckPresenceInRegion(string regionID)
        {
            return string.Equals(regionID, _travelSystem.CurrentRegionID.Value.ToString());
        }

        /// <summary>
        /// Uses the first Fort_0 marker. If there is none, returns false.
        /// </summary>
        private object IsFortDestroyedInCombat()
        {
            var fortMarker = _allMarkersData.FirstOrDefault(t => t.WorldObjectParams.WorldObjectID == World.WorldObjectID.Fort_0);
            if (fortMarker == null)
                return false;
            return fortMarker.IsPassed.Value;
        }

        /// <summary>
        /// Advances the clock by whole days, given as minutes; for example, 2 days is 2 *
        /// MinutesInDay minutes.
        /// </summary>
        private void SkipDays(int days)
        {
            GameTimeManager.Me.ForceMinutes(days * GameTime.MinutesInDay);
        }

        private object Boarding_GetEnemyType() => CombatHandler.CurrentBoardingData.EnemyType;
        private object Boarding_GetEnemyRelativeHullValue() => CombatHandler.CurrentBoardingData.EnemyHullNormalized;
        private object Boarding_GetShipSpeed() => CombatHandler.CurrentBoardingData.PlayerShipSpeed;
        private object Boarding_GetDistance() => CombatHandler.CurrentBoardingData.Distance;
        private object Boarding_HasGrapeshotInGuns() => CombatHandler.CurrentBoardingData.HasGrapeshotInCannons;
        private void Boarding_SetEnemySailorsLeft(int v) => CombatHandler.CurrentBoardingData.EnemySailorsLeftAfterBoarding = v;

        private object GetDisloyalSailorsAmount()
        {
            return 1;
        }

        /// <summary>
        /// Called by the Ink controller when an encounter started by StartNextEncounterInPoint
        /// ends. If every digit of the point's features state marks completion, it advances the
        /// point's quest step and chain counter and sets the point's completion flag.
        /// </summary>
        private void OnCurrentEncounterFinish()
        {
            if (IsEncounterCompleted(CurrentEncounterProcess.InnerPointID))
            {
                if (CurrentEncounterProcess.EncounterParams.QuestScenarioID != QuestScenarioID.None)
                    QuestsAccessor.IterateScenarioQuest(CurrentEncounterProcess.EncounterParams.QuestScenarioID);
                CurrentEncounterProcess.EncounterDataEntry.IterateNextEncounterToPlay(CurrentEncounterProcess.InnerPointID);
                CurrentEncounterProcess.EncounterDataEntry.EncountersCompletionStates[CurrentEncounterProcess.InnerPointID].Value = true;

                bool allEncountersCompletion = true;
                // Treats each index from 0 to SelectedPointsIDs.Count - 1 as an inner point. The
                // marker is marked passed only when all of them are complete.
                for (int i = 0; i < CurrentEncounterProcess.EncounterDataEntry.SelectedPointsIDs.Count; i++)
                    if (!IsEncounterCompleted((byte) i))
                    {
                        allEncountersCompletion = false;
                        break;
                    }

                // Uses Unity's implicit bool on the marker, which is false for null and for
                // destroyed objects.
                if (allEncountersCompletion && _interactedMarker)
                    _interactedMarker.SetPassedState(true);
            }
            // Cleared before the GUI calls below, so the PointID read there is whatever Clear
            // leaves.
            CurrentEncounterProcess.Clear();

            // Encounters unblock the GUI and stay in the interaction so the player can pick the
            // next point. Events close through EndInteraction.
            if (!_worldObjectEncountersData.IsEvent)
            {
                EncountersSquad.AddLoyaltyToPathfinders();

                if (!_goalCompleted_FinishEncounter)
                    _goalCompleted_FinishEncounter = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_CompleteEncounter);

                _guiEncounters.HighlightCurrentEncounterInChain(CurrentEncounterProcess.PointID, 255);
                _guiEncounters.BlockEncounters(false, true);
            }
            else
                EndInteraction();
        }

        /// <summary>
        /// True when every decimal digit of the features state equals _completedFeatureFlag. For
        /// example, 33 passes and 32 fails on its last digit. A state of 0 skips the loop and
        /// counts as completed, and a negative state fails because -3 % 10 is -3.
        /// </summary>
        private bool IsEncounterCompleted(byte innerPointID)
        {
            int state = CurrentEncounterProcess.EncounterDataEntry.GetEncounterFeaturesState(innerPointID);
            while (state != 0)
            {
                if (state % 10 != _completedFeatureFlag)
                    return false;
                state /= 10;
            }
            return true;
        }
    }
}
