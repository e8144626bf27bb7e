/*
 * Editor-authored definition of one playable scenario: its map preset, display name, quest set,
 * texts for goals, description, victory and the two defeat outcomes (hull or sailors), and an
 * illustration. Everything is exposed read-only except IsAvailableInDemo. GameSetupData selects
 * one of these by index and filters its QuestsSet to build the starting quest data.
 */
namespace Scenario
{
    using System.Collections.Generic;
    using Quests;
    using UnityEngine;
    using WorldMap;

    [CreateAssetMenu(menuName = "SO/New scenario")]
    public class GameScenario : ScriptableObject
    {
        [SerializeField]
        ScenarioMapPreset _scenarioMapPreset;
        [SerializeField]
        string _name;
        [SerializeField]
        List<QuestWrapper> _questsSet = new List<QuestWrapper>();
        [TextArea(5, 20), SerializeField]
        string _scenarioGoals;
        [TextArea(5, 20), SerializeField]
        string _scenarioDescription;
        [TextArea(5, 20), SerializeField]
        string _onScenarioCompleteDescription;
        [TextArea(5, 20), SerializeField]
        string _onScenarioDefeatDescription_ByHull;
        [TextArea(5, 20), SerializeField]
        string _onScenarioDefeatDescription_BySailors;
        [SerializeField]
        Sprite _scenarioSprite;

        /// <summary>
        /// Public serialized field, so it can be changed both in the inspector and at runtime; it
        /// defaults to available.
        /// </summary>
        public bool IsAvailableInDemo = true;

        public ScenarioMapPreset ScenarioMapPreset => _scenarioMapPreset;
        public string Name => _name;
        /// <summary>
        /// Returns the asset's own list, so changes made by callers alter the shared
        /// ScriptableObject data.
        /// </summary>
        public List<QuestWrapper> QuestsSet => _questsSet;
        public string ScenarioGoals => _scenarioGoals;
        public string ScenarioDescription => _scenarioDescription;
        public string OnScenarioCompleteDescription => _onScenarioCompleteDescription;
        public string OnScenarioDefeatDescription_ByHull => _onScenarioDefeatDescription_ByHull;
        public string OnScenarioDefeatDescription_BySailors => _onScenarioDefeatDescription_BySailors;
        public Sprite ScenarioSprite => _scenarioSprite;
    }
}
