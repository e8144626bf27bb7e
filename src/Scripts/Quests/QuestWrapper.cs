/*
 * A serializable entry naming a scenario quest and whether it is marked as a start quest; both
 * values are read-only outside the inspector.
 */
using UnityEngine;

namespace Quests
{
    [System.Serializable]
    public class QuestWrapper
    {
        #region Publics
        public QuestScenarioID ScenarioQuest => _scenarioQuest;

        public bool IsStartQuest => _isStartQuest;
        #endregion

        #region Privates
        [SerializeField]
        private QuestScenarioID _scenarioQuest;
        [SerializeField]
        private bool _isStartQuest;
        #endregion
    }
}
