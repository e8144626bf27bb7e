/*
 * Shows one quest as a journal row. Init fills the name, description and tooltip from the quest's
 * params, then subscribes to GoalIterations so multi-step quests show a progress count; the
 * subscription is dropped on disable or on re-Init.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quests
{
	public class GUIQuestEntry : MonoBehaviour
	{
		public Quest Quest { get; private set; }

		[SerializeField] private Image _bg;
		[SerializeField] private TextMeshProUGUI _currentGoalCountText;
		[SerializeField] private Image _progressBar;
		[SerializeField] private TextMeshProUGUI _name;
		[SerializeField] private Tooltip _tooltip;
		
		private List<IDisposable> _disposables = new List<IDisposable>();

		public void Init(Quest quest)
		{
			// Drops any earlier subscription, so a re-initialized row is not updated from two
			// quests.
			Dispose();

			_name.text = quest.QuestParams.Name;
			_currentGoalCountText.text = quest.QuestParams.Description;

			_tooltip.TooltipData.Header =
				quest.QuestParams.Goal;
			_tooltip.TooltipData.Body = quest.QuestParams.Description;

			Quest = quest;
			
			quest.GoalIterations.Subscribe(OnQuestIterateGoal).AddTo(_disposables);
		}

		private void OnQuestIterateGoal(ushort v)
		{
			// Single-step quests keep the plain description; a goal of 5 at 2 iterations shows the
			// description plus "2/5" on a new line.
			if (Quest.QuestParams.GoalIterationToComplete == 1)
			{
				return;
			}
			_currentGoalCountText.text = $"{Quest.QuestParams.Description}\n{Quest.GoalIterations.Value}/{Quest.QuestParams.GoalIterationToComplete}";
		}

		private void OnDisable()
		{
			Dispose();
		}

		private void Dispose()
		{
			_disposables.ForEach(t => t.Dispose());
			_disposables.Clear();
		}
	}
}
