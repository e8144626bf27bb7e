/*
 * Holds the choices made while setting up a new game: captain story, scenario, ship and captain
 * names, flag, crew preset and map seed. It turns them into a fresh CommonPlayerData. Story and
 * scenario indices are ReactiveProperties so UI can follow them, and NextStory and PreviousStory
 * wrap around the story array. Init resets the story index, the flag and the ship name, but not
 * the scenario, captain name, crew preset or seed.
 */
namespace Scenario
{
    using System.Linq;
    using GameSetup;
    using SaveSystem;
    using UniRx;
    using UnityEngine;
    using CaptainSkills;
    using Quests;

    public class GameSetupData : MonoBehaviour
    {
        [SerializeField]
        private CaptainStorySO[] _captainStories;

        [SerializeField]
        private GameScenario[] _scenarios;

        [SerializeField]
        private SettingsPreset _defaultSettings;

        private string _shipName;

        public CrewPreset SelectedCrewPreset { get; private set;}
        public GameScenario[] Scenarios => _scenarios;

        public GameScenario GetSelectedScenario()
        {
            // No bounds check is done; the selected index must be valid for _scenarios.
            return _scenarios[SelectedScenarioIndex.Value];
        }

        public SettingsPreset DefaultSettings => _defaultSettings;
        /// <summary>
        /// Indexes the array directly, so an out-of-range story index throws.
        /// </summary>
        public CaptainStorySO CurrentCaptainStory => _captainStories[CurrentCaptainStoryIndex.Value];
        public ReactiveProperty<ushort> SelectedScenarioIndex { get; private set;} = new ReactiveProperty<ushort>();

        /// <summary>
        /// Default captain name, used until SetCaptainName is called.
        /// </summary>
        string _captainName = "Henry Gibson";

        public ReactiveProperty<ushort> CurrentCaptainStoryIndex { get; private set; } = new ReactiveProperty<ushort>();
        public string ShipName => _shipName;
        public string CaptainName => _captainName;
        public byte ChosenFlagID { get; private set; }
        public int MapSeed { get; set; }

        public void SetCaptainStoryIndex(ushort v)
        {
            CurrentCaptainStoryIndex.Value = v;
        }

        public void Init()
        {
            CurrentCaptainStoryIndex.Value = 0;
            ChosenFlagID = 0;
            _shipName = "Fish and ships";
        }

        public void NextStory()
        {
            // With 3 stories, index 2 wraps to (2 + 1) % 3 = 0. An empty story array throws
            // DivideByZeroException.
            ushort v = (ushort) ((CurrentCaptainStoryIndex.Value + 1) % _captainStories.Length);
            CurrentCaptainStoryIndex.Value = v;
        }

        public void PreviousStory()
        {
            // From 0 the index wraps to the last story; with 3 stories, 0 becomes 2 and 2 becomes
            // 1.
            ushort v = CurrentCaptainStoryIndex.Value == 0
                ? (ushort)(_captainStories.Length - 1)
                : (ushort)((CurrentCaptainStoryIndex.Value - 1) % _captainStories.Length);
            CurrentCaptainStoryIndex.Value = v;
        }

        public void SelectScenario(ushort id)
        {
            SelectedScenarioIndex.Value = id;
        }

        public void SetFlagID(byte id)
        {
            ChosenFlagID = id;
        }

        public void SetNewName(string newName)
        {
            // Only the empty string is rejected and keeps the current name; any other value,
            // including whitespace, replaces it.
            _shipName = newName == "" ? _shipName : newName;
        }

        public void SetCaptainName(string newName)
        {
            // An empty name falls back to the current story's captain, so the story should be
            // chosen before this is called.
            _captainName = newName == "" ? CurrentCaptainStory.CaptainName : newName;
        }

        public CaptainStorySO GetCaptainStory(int index)
        {
            return _captainStories[index];
        }

        public void SetCrewPreset(CrewPreset crewPreset)
        {
            SelectedCrewPreset = crewPreset;
        }

        public CommonPlayerData CommonPlayerData()
        {
            var newCommonPlayerData = new CommonPlayerData();
            // Starts from the selected scenario; the quest arrays below come from that same
            // scenario.
            newCommonPlayerData.GameScenarioID.Value = SelectedScenarioIndex.Value;

            // Only start quests are written. Each one fills the same index of three parallel
            // arrays: its ID, a goal iteration of 0, and the same ID as the active entry.
            var startQuests = _scenarios[SelectedScenarioIndex.Value].QuestsSet.Where(t => t.IsStartQuest).ToArray();
            newCommonPlayerData.QuestsScenarioIDs.Value = new ushort[startQuests.Length];
            newCommonPlayerData.QuestsScenarioGoalIterations.Value = new ushort[startQuests.Length];
            newCommonPlayerData.QuestScenariosActiveIDs.Value = new ushort[startQuests.Length];
            for (int i = 0; i < startQuests.Length; i++)
            {
                newCommonPlayerData.QuestsScenarioIDs.Value[i] = (ushort) startQuests[i].ScenarioQuest;
                newCommonPlayerData.QuestsScenarioGoalIterations.Value[i] = 0;
                newCommonPlayerData.QuestScenariosActiveIDs.Value[i] = (ushort) startQuests[i].ScenarioQuest;
            }

            // Skills come from the current story's preset, and each one is recorded as already
            // received.
            var captainSkillIDs = CurrentCaptainStory.CaptainSkillsPreset.ReceivedSkillsOnStart;
            newCommonPlayerData.CaptainSkillIDs.Value = new ushort[captainSkillIDs.Count];
            newCommonPlayerData.CaptainSkillsReceivedStates.Value = new SaveSystemHelpers.BoolID[captainSkillIDs.Count];
            newCommonPlayerData.CaptainStoryID.Value = CurrentCaptainStoryIndex.Value;
            for (int i = 0; i < captainSkillIDs.Count; i++)
            {
                newCommonPlayerData.CaptainSkillIDs.Value[i] = (ushort) captainSkillIDs[i];
                newCommonPlayerData.CaptainSkillsReceivedStates.Value[i] = SaveSystemHelpers.BoolID.True;
            }

            newCommonPlayerData.EmpiresFury.Value = 0;

            return newCommonPlayerData;
        }
    }
}
