/*
 * Init starts a coroutine that finds the scene's systems, reads the PlayerShip and World save
 * entities, and sets the systems up in order of dependency. TogglePause(true, true) is called
 * early in that coroutine. The player ship's first init is itself a coroutine and is awaited
 * before everything after it; onFinish is called once all setup is done. ConfirmLoad plays the
 * captain story's intro for a new game and then StartPlaying, or calls StartPlaying at once for a
 * loaded game. StartPlaying activates the ship's motor, switches to Sailing and repeats the pause
 * call with false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BranoTo;
using CaptainExp;
using CaptainSkills;
using Combat.Naval;
using Crew.View;
using Data;
using Empire;
using Encounters;
using GUIMarkerSpots;
using Overlay;
using Quests;
using Rations;
using SaveSystem;
using Sailors;
using Scenario;
using Ship;
using ShipResources;
using Stats;
using UnityEngine;
using Weather;
using WorkingMode;
using Workplaces;
using World;
using WorldMap;

namespace Game
{
    // The game scene's composition root: wires the scene's systems with the new or loaded save data.
    public class SceneEntryPoint : MonoBehaviour
    {
        /// <summary>
        /// Passed only to the world map GUI.
        /// </summary>
        [SerializeField] private Transform _worldRoot;
        /// <summary>
        /// Its transform drives the marker spot distance checks, and the camera itself goes to the
        /// marker spots screen.
        /// </summary>
        [SerializeField] private Camera _camera;

        /// <summary>
        /// Set by Init's coroutine before its first yield; ConfirmLoad reads NewGameWasStarted from
        /// it.
        /// </summary>
        private GlobalInitializer _globalInitializer;
        /// <summary>
        /// Looked up by the saved captain story ID; it supplies the intro slides and the data for
        /// the captain panel and journal.
        /// </summary>
        private CaptainStorySO _captainStory;
        private TravelSystem _travelSystem;

        public void Init(Action onFinish)
        {
            StartCoroutine(InitCoroutine(onFinish));
        }

        private IEnumerator InitCoroutine(Action onFinish)
        {
            _globalInitializer = FindObjectOfType<GlobalInitializer>();
            var resourcer = FindObjectOfType<Resourcer>();
            var gameSetupData = FindObjectOfType<GameSetupData>();
            var gameState = FindObjectOfType<GameState>();
            // First() throws if the save state holds no such entity.
            var playerShipSave = gameState.SaveableEntities.OfType<PlayerShip>().First();
            var worldSave = gameState.SaveableEntities.OfType<SaveSystem.World>().First();
            var worldData = worldSave.WorldData;
            var commonPlayerData = playerShipSave.CommonPlayerData;
            var scenario = gameSetupData.GetSelectedScenario();
            _captainStory = gameSetupData.GetCaptainStory(commonPlayerData.CaptainStoryID.Value);

            // The game clock is restored from the saved day, hour and minute.
            GameTimeManager.Me.Init(worldData.GameTimeDays.Value, worldData.GameTimeHours.Value, worldData.GameTimeMinutes.Value);
            GameTimeManager.Me.TogglePause(true, true);

            var playerShipRefs = FindObjectOfType<PlayerShipRefs>();
            var playerShipInitializer = FindObjectOfType<PlayerShipInitializer>();
            // The save goes to the initializer before its FirstInit and SecondInit.
            playerShipInitializer.SetData(playerShipSave);

            var questsHolder = FindObjectOfType<QuestsHolder>();

            var captainExp = playerShipRefs.Get<CaptainExp.CaptainExp>();
            var captainSkillsHolder = FindObjectOfType<CaptainSkillsHolder>();
            // Skills and experience are set up before the quests, encounter processor, damage
            // dealer and GUIs that take them.
            captainSkillsHolder.Init(commonPlayerData, captainExp, resourcer);
            CaptainExpReceiver.Init(captainExp, questsHolder);

            var empiresFury = FindObjectOfType<EmpiresFury>();
            empiresFury.Init(commonPlayerData.EmpiresFury.Value);
            var weatherManager = FindObjectOfType<WeatherManager>();
            weatherManager.Init();

            _travelSystem = FindObjectOfType<TravelSystem>();
            var combatHandler = FindObjectOfType<CombatHandler>();
            // Waits for the ship's coroutine init to finish, so SecondInit and every later step
            // run only after it, possibly frames later. The combat handler is handed over here,
            // before its own Init further down.
            yield return StartCoroutine(playerShipInitializer.FirstInit(resourcer, _travelSystem, combatHandler));
            playerShipInitializer.SecondInit();

            var shipName = playerShipSave.ShipData.ShipName.Value;
            var captainName = playerShipSave.SailorsData.CaptainName.Value;
            // The journal lists each quest as it is added: it listens before the quests load (after the captain's experience).
            FindObjectOfType<GUICaptainJournal>(true).Init(questsHolder, captainExp, captainName, scenario.Name, _captainStory);
            questsHolder.Init(commonPlayerData, resourcer);
            // The static accessor gets the holder only after the holder's Init.
            QuestsAccessor.Init(questsHolder);
            var workersRegistry = playerShipRefs.Get<WorkersRegistry>();
            var workplacesRegistry = playerShipRefs.Get<WorkplacesRegistry>();
            var shipResourcesHolder = playerShipRefs.Get<ShipResourcesHolder>();
            var rationOnShip = playerShipRefs.Get<RationOnShip>();
            var workingModeOnShip = playerShipRefs.Get<WorkingModeOnShip>();
            var cameraControl = playerShipRefs.Get<CameraControl.CameraControl>();

            var worldInitializer = FindObjectOfType<WorldInitializer>();
            var regionInitializer = FindObjectOfType<RegionInitializer>();
            var markersSpotsDistanceChecker = FindObjectOfType<MarkersSpotsDistanceChecker>();
            var guiWorldMap = FindObjectOfType<GUIWorldMap>();
            // World setup comes before the grid, encounters and travel system, which read its
            // WorldRoot and AllMarkersData.
            worldInitializer.Init(worldSave, regionInitializer, _travelSystem, FindObjectOfType<ObjectsLoaderAroundPlayer>(),
                FindObjectOfType<MarkersSpotsSpawner>(), markersSpotsDistanceChecker, FindObjectOfType<CYNOVIA.FloatingOriginMC>(),
                FindObjectOfType<WorldGridForDynamicSpawn>(), guiWorldMap, resourcer);
            FindObjectOfType<ObjectsLoaderAroundPlayer>().Init(playerShipRefs.EntityTransform);
            FindObjectOfType<MarkersSpotsSpawner>().Init(markersSpotsDistanceChecker);
            // Also needs the WorldRoot set by worldInitializer.Init just above.
            FindObjectOfType<WorldGridForDynamicSpawn>().Init(worldData, scenario.ScenarioMapPreset, FindObjectOfType<CYNOVIA.FloatingOriginMC>(),
                _travelSystem, worldInitializer.WorldRoot);
            regionInitializer.Init(worldData, markersSpotsDistanceChecker, playerShipRefs.Get<PlayerShipMotor>(), resourcer);

            var encountersHolder = FindObjectOfType<EncountersHolder>();
            // Takes the markers data that the world initializer produced; the distance checker
            // then takes this encounters holder.
            encountersHolder.Init(worldInitializer.AllMarkersData, worldData);
            markersSpotsDistanceChecker.Init(playerShipRefs, _camera.transform, encountersHolder, resourcer.EncountersData);

            var encounterProcessor = FindObjectOfType<EncounterProcessor>();
            var guiEncounters = FindObjectOfType<GUIEncounters>(true);
            // Takes many systems set up above, including the travel system before that system's
            // own Init.
            encounterProcessor.Init(encountersHolder, resourcer.EncountersData, FindObjectOfType<InkEncounterController>(),
                playerShipSave.SailorsData, workersRegistry, workplacesRegistry, shipResourcesHolder, resourcer.ResourcesCollection,
                markersSpotsDistanceChecker, playerShipRefs.Get<Initializers.SailorsInitializer>(),
                playerShipRefs.Get<Interactables.InteractableObjectsRegistry>(), empiresFury, captainExp, shipName,
                captainSkillsHolder, playerShipRefs.Get<PlayerShipStatsModifier>(), rationOnShip, resourcer.EncountersTooltipsData,
                _travelSystem, worldInitializer.AllMarkersData, resourcer.Traits, guiEncounters, FindObjectOfType<GUIInk>(true));

            _travelSystem.Init(worldInitializer, worldData, scenario.ScenarioMapPreset.ScenarioRegions, resourcer.EncountersData,
                encounterProcessor, rationOnShip, workingModeOnShip, playerShipRefs.Get<PlayerShipSails>(), workersRegistry,
                shipResourcesHolder, playerShipRefs.Get<PlayerShipMotor>());
            combatHandler.Init(cameraControl, encounterProcessor, resourcer.EncountersData);
            FindObjectOfType<ShipCombatDamageDealer>().Init(combatHandler, captainSkillsHolder);
            playerShipRefs.Get<ShipInteractor>().Init(playerShipRefs, encounterProcessor);
            FindObjectOfType<PlayerMutiny>().Init(playerShipRefs, resourcer.EncountersData, encounterProcessor);
            FindObjectOfType<ScoreData>().Init();

            // The map's common part is set before the start region loads, and the regions and fog
            // follow after it.
            guiWorldMap.InitCommon(playerShipRefs, _travelSystem, _worldRoot, playerShipInitializer.FlagInfo, questsHolder, captainName, shipName);
            _travelSystem.LoadStartRegion();
            guiWorldMap.InitRegions(FogRevealedPositions(worldData));

            var crewView = FindObjectOfType<CrewView>(true);
            var gameTimeUI = FindObjectOfType<GameTimeUI>(true);
            GUIHub.Me.Init(false, workersRegistry, shipResourcesHolder, resourcer.SailorSkillsData, resourcer.SailorSpecializationsData);
            GUIHub.Me.SpawnTutorialPointers(questsHolder);
            gameTimeUI.Init(_travelSystem, guiWorldMap, crewView);
            FindObjectOfType<GameMenu>(true).Init(FindObjectOfType<SaveSystemCore>(), gameTimeUI, _travelSystem);
            FindObjectOfType<SettingsGUI>(true).Init(FindObjectOfType<GameEnvironmentState>().SaveableEntities.OfType<GameEnvironment>().First().Settings);
            FindObjectOfType<GUICompassPanel>(true).Init(weatherManager, playerShipRefs);
            FindObjectOfType<GUITopPanel>(true).Init(playerShipRefs, questsHolder, guiWorldMap);
            FindObjectOfType<GUICaptainSkills>(true).Init(captainSkillsHolder);
            FindObjectOfType<OverlayManager>(true).Init(_travelSystem);
            crewView.Init(playerShipSave.SailorsData, playerShipRefs, encounterProcessor, guiEncounters);
            FindObjectOfType<UIEventsTasks.GUIEvents>(true).Init();
            // The as cast gives null when the workplace returned is not a Marines.
            FindObjectOfType<GUIMarkersSpots_Screen>(true).Init(markersSpotsDistanceChecker, _camera,
                workplacesRegistry.GetWorkplaceByID(WorkplaceID.Marines) as Marines);
            FindObjectOfType<GUIRationOnShip>(true).Init(rationOnShip, shipResourcesHolder);
            FindObjectOfType<GUIWorkingMode>(true).Init(workingModeOnShip);
            FindObjectOfType<GUICurrentQuest>(true).Init(questsHolder);
            FindObjectOfType<GUITutorialQuestPanel>(true).Init(questsHolder);
            FindObjectOfType<GUICaptainPanel>(true).Init(_captainStory);

            // Called only after every step above, including the awaited ship init.
            onFinish();
        }

        /// <summary>
        /// X and Y coordinates are saved as parallel nested lists and zipped by index. E.g. xs
        /// [[1,2],[5]] with ys [[3,4],[6]] gives [[(1,3),(2,4)],[(5,6)]]; each ys list must be at
        /// least as long as its xs list.
        /// </summary>
        private static List<Vector2Int>[] FogRevealedPositions(WorldData worldData)
        {
            var xs = worldData.FogRevealedPositionsX.Value;
            var ys = worldData.FogRevealedPositionsY.Value;
            return xs.Select((x, r) => x.Select((v, i) => new Vector2Int(v, ys[r][i])).ToList()).ToArray();
        }

        /// <summary>
        /// Init must have run first, since this reads fields that its coroutine sets.
        /// </summary>
        public void ConfirmLoad()
        {
            if (_globalInitializer.NewGameWasStarted)
                FindObjectOfType<IntroPlayer>().Play(_captainStory.IntroSlides, StartPlaying);
            else
                StartPlaying();
        }

        private void StartPlaying()
        {
            FindObjectOfType<PlayerShipRefs>().Get<PlayerShipMotor>().Activate();
            // Once the mode is Sailing, FloatingOriginMC starts its origin checks, as it acts only
            // in Sailing or Battle.
            GameMode.Me.SwitchGameMode(GameModeID.Sailing);
            // The same call Init made early on, now with false as the second argument.
            GameTimeManager.Me.TogglePause(true, false);
        }
    }
}
