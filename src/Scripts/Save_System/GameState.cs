/*
 * Save state for a game slot: Init registers a World and a PlayerShip, then the base Init gathers
 * their variables into the key map. The read-only properties pull summary values out of those two
 * entities, such as day count, captain, scenario, flag and region, for the slot info file. Each
 * property finds its entity by type on every read, so it only works after Init has added the
 * entities.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SaveSystem
{
    public class GameState : SaveState
    {
        public override Dictionary<SaveVarKey, bool> RequiredKeys => RequiredSaveKeys.KeysData;

        public ushort DaysCount => (_saveableEntities.FirstOrDefault(t => t is World) as World).WorldData.GameTimeDays.Value;
        public string CaptainName => (_saveableEntities.FirstOrDefault(t => t is PlayerShip) as PlayerShip).SailorsData.CaptainName.Value;
        /// <summary>
        /// Finds the scene's GameSetupData on each read and maps the saved story ID to its story
        /// name.
        /// </summary>
        public string CaptainStoryName => Object.FindObjectOfType<Scenario.GameSetupData>().GetCaptainStory((_saveableEntities.FirstOrDefault(t => t is PlayerShip) as PlayerShip).CommonPlayerData.CaptainStoryID.Value).StoryName;

        public ushort CaptainStoryID => (_saveableEntities.FirstOrDefault(t => t is PlayerShip) as PlayerShip).CommonPlayerData.CaptainStoryID.Value;
        public ushort SelectedScenarioID => (_saveableEntities.FirstOrDefault(t => t is PlayerShip) as PlayerShip).CommonPlayerData.GameScenarioID.Value;
        public byte SelectedFlagID => (_saveableEntities.FirstOrDefault(t => t is PlayerShip) as PlayerShip).ShipData.FlagID.Value;

        /// <summary>
        /// The saved scenario ID is used directly as an index into Scenarios.
        /// </summary>
        public string SelectedScenarioName => Object.FindObjectOfType<Scenario.GameSetupData>().Scenarios[(_saveableEntities.FirstOrDefault(t => t is PlayerShip) as PlayerShip).CommonPlayerData.GameScenarioID.Value].Name;

        public int CurrentRegionID => (_saveableEntities.FirstOrDefault(t => t is World) as World).WorldData.CurrentRegionID.Value;

        public override void Init()
        {
            // World is added before PlayerShip; base Init keeps the first variable for each key,
            // so World wins any key both expose.
            _saveableEntities.Add(new World());
            _saveableEntities.Add(new PlayerShip());

            base.Init();
        }
    }
}
