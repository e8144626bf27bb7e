/*
 * Shows and hides the tutorial pointers that match quest scenarios. Init collects the
 * GUITutorialPointers under the parent and subscribes to the quest holder's added and completed
 * events. It then replays scenarios already activated and still incomplete, so their pointers
 * appear too. A pointer matches when its TutorialStep equals the scenario's QuestID, and OnDisable
 * unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using Quests;
using Sirenix.Utilities;
using UnityEngine;

namespace UITutorial
{
    public class GUITutorialPointersHandler : MonoBehaviour
    {
        List<GUITutorialPointer> _pointers = new List<GUITutorialPointer>();
        
        QuestsHolder _questsHolder;

        public void Init(QuestsHolder questsHolder)
        {
            // Called without arguments, GetComponentsInChildren includes the parent itself and
            // skips inactive objects.
            _pointers = transform.parent.GetComponentsInChildren<GUITutorialPointer>().ToList();
            _questsHolder = questsHolder;

            _questsHolder.OnScenarioQuestAdded += OnQuestScenarioAdded;
            _questsHolder.OnQuestCompleted += OnQuestScenarioCompleted;

            foreach (QuestScenario questScenario in questsHolder.ActivatedScenarioQuests)
            {
                if (!questScenario.IsComplete)
                {
                    OnQuestScenarioAdded(questScenario);
                }
            }
        }

        private void OnDisable()
        {
            // Uses Unity's null check: before Init there is nothing to unsubscribe from.
            if (!_questsHolder)
            {
                return;
            }
            _questsHolder.OnScenarioQuestAdded -= OnQuestScenarioAdded;
            _questsHolder.OnQuestCompleted -= OnQuestScenarioCompleted;
        }

        private void OnQuestScenarioAdded(Quest quest)
        {
            if (quest is QuestScenario questScenario && !quest.IsComplete)
            {
                _pointers.Where(t => t.TutorialStep == questScenario.QuestParamsScenario.QuestID).ForEach(t => t.Activate());
            }
        }

        private void OnQuestScenarioCompleted(Quest quest)
        {
            // The event delivers any Quest; only a complete scenario quest hides its pointers.
            if (quest is QuestScenario questScenario && quest.IsComplete)
            {
                _pointers.Where(t => t.TutorialStep == questScenario.QuestParamsScenario.QuestID).ForEach(t => t.Deactivate());
            }
        }
    }
}
