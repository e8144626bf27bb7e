/*
 * Scenario quest definition that adds a scenario ID and the scenario quests unlocked on
 * completion. CreateQuest gives each QuestScenario its own copy of these params, made by the copy
 * constructor.
 */
using System;
using UnityEngine;

namespace Quests
{

	[Serializable]
	public class QuestParams_Scenario : QuestParams
	{
		[SerializeField] private QuestScenarioID _questID;
		[SerializeField] private QuestScenarioID[] _newScenarioQuestsOnComplete;
		
		public QuestScenarioID QuestID => _questID;
		public QuestScenarioID[] NewScenarioQuestsOnComplete => _newScenarioQuestsOnComplete;

		/// <summary>
		/// Starts a definition whose name comes from the ID; Actualize uses this to add missing
		/// entries.
		/// </summary>
		public QuestParams_Scenario(QuestScenarioID questID)
		{
			_questID = questID;
			_name = _questID.ConvertToString();
		}

		/// <summary>
		/// Copies the fields one by one. The scenario follow-up array is duplicated, while the side
		/// follow-up array and the icon are shared. The source's scenario array must not be null,
		/// since its Length is read.
		/// </summary>
		public QuestParams_Scenario(QuestParams_Scenario questParamsScenario)
		{
			_name = questParamsScenario._name;
			_goal = questParamsScenario.Goal;
			_goalIterationToComplete = questParamsScenario._goalIterationToComplete;
			_description = questParamsScenario._description;
			_icon = questParamsScenario._icon;
			_captainExpGain = questParamsScenario._captainExpGain;
			_questID = questParamsScenario.QuestID;
			_showNotification = questParamsScenario.ShowNotification;
			_newSideQuestsOnComplete = questParamsScenario._newSideQuestsOnComplete;
			
			_newScenarioQuestsOnComplete = new QuestScenarioID[questParamsScenario._newScenarioQuestsOnComplete.Length];
			for (int i = 0; i < questParamsScenario._newScenarioQuestsOnComplete.Length; i++)
			{
				_newScenarioQuestsOnComplete[i] = questParamsScenario._newScenarioQuestsOnComplete[i];
			}
		}
		
		public override Quest CreateQuest()
		{
			return new QuestScenario(new QuestParams_Scenario(this));
		}
	}
}
