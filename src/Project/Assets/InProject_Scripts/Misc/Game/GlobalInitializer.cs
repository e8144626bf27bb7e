/*
 * Prepares a new game's save state. It seeds the randomizer with the map seed and loads ship,
 * tasks, crew and common player data into the first PlayerShip entity. It then builds world data
 * from the selected scenario into the first World entity and sets NewGameWasStarted, which
 * SceneEntryPoint.ConfirmLoad reads to decide whether to play the intro.
 */
using System.Linq;
using AlvaNex;
using Data;
using SaveSystem;
using Scenario;
using UnityEngine;

namespace Game
{
    public class GlobalInitializer : MonoBehaviour
    {
        public bool NewGameWasStarted { get; set; }

        public void SetupDataForNewGame()
        {
            var gameSetupData = FindObjectOfType<GameSetupData>();
            var resourcer = FindObjectOfType<Resourcer>();
            var gameState = FindObjectOfType<GameState>();
            var scenario = gameSetupData.GetSelectedScenario();
            var shipPreset = gameSetupData.CurrentCaptainStory.ShipPreset;

            // The seed is set before the world data is built, and the world data stores the same
            // seed too.
            Randomizer.SetSeed(gameSetupData.MapSeed);

            var playerShip = gameState.SaveableEntities.OfType<PlayerShip>().First();
            playerShip.Load(shipPreset.GetShipData());
            playerShip.Load(shipPreset.GetTasksData());
            playerShip.Load(gameSetupData.SelectedCrewPreset.GetSailorsData());
            playerShip.Load(gameSetupData.CommonPlayerData());

            var worldData = new World.WorldCreator().ScenarioMapPresetToWorldData(scenario, resourcer.WorldObjectsData, resourcer.EncountersData);
            worldData.RandomizerSeed.Value = gameSetupData.MapSeed;
            gameState.SaveableEntities.OfType<SaveSystem.World>().First().Load(worldData);

            NewGameWasStarted = true;
        }
    }
}
