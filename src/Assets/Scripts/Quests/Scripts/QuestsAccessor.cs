/*
 * Static entry point to the quests holder set by Init, letting other code iterate scenario quests
 * by ID and query their state. Init must run first: CurrentQuest and the state queries read the
 * holder without a null check.
 */
using UnityEngine;

namespace Quests
{

	public static class QuestsAccessor
	{
		public static bool IsScenarioTutorial { get; private set; }
		public static QuestScenario CurrentQuest => _questsHolder.CurrentFirstQuestScenario.Value;

		private static QuestsHolder _questsHolder;

		public static void Init(QuestsHolder questsHolder)
		{
			_questsHolder = questsHolder;
			// True when the scenario quests include TTR_HoverOver.
			IsScenarioTutorial = questsHolder.AllScenarioQuests.Find(t => t.QuestParamsScenario.QuestID == QuestScenarioID.TTR_HoverOver) != null;
		}

		public static bool IterateScenarioQuestStepByStep(QuestScenarioID questScenarioID)
		{
			// Iterates only when the given quest is the current first scenario quest; calls for
			// any other step return false.
			if ((_questsHolder == null) || (_questsHolder.CurrentFirstQuestScenario.Value == null) || (_questsHolder.CurrentFirstQuestScenario.Value.QuestParamsScenario.QuestID != questScenarioID))
			{
				return false;
			}

			return _questsHolder?.IterateScenarioQuestGoal(questScenarioID) ?? false;
		}
		
		public static bool IterateScenarioQuest(QuestScenarioID questScenarioID)
		{
			return _questsHolder?.IterateScenarioQuestGoal(questScenarioID) ?? false;
		}

		public static bool IterateScenarioQuest(QuestScenarioID questScenarioID, int amount)
		{
			if (!_questsHolder)
			{
				return false;
			}

			var quest = _questsHolder.AllScenarioQuests.Find(t => t.QuestParamsScenario.QuestID == questScenarioID);
			if ( quest == null )
			{
				return false;
			}

			// Returns true once the quest is found, even when amount is 0 or less or the quest
			// completes partway, since IterateGoal ignores calls after completion.
			for ( var i = 0; i < amount; i++ )
			{
				quest.IterateGoal();
			}

			return true;
		}

		public static bool CompletionStateScenarioQuest(QuestScenarioID questScenarioID)
		{
			// The quest must be in AllScenarioQuests; otherwise Find returns null and reading
			// IsComplete throws.
			return _questsHolder.AllScenarioQuests.Find(t => t.QuestParamsScenario.QuestID == questScenarioID).IsComplete;
		}
		
		
		public static bool ActivationStateScenarioQuest(QuestScenarioID questScenarioID)
		{
			return _questsHolder.ActivatedScenarioQuests.Find(t => t.QuestParamsScenario.QuestID == questScenarioID) != null;
		}
	}
}
