/*
 * Serialized base definition of a quest that exposes its authored values read-only; subclasses add
 * an ID and implement CreateQuest to build the matching runtime Quest.
 */
using System;
using UnityEngine;

namespace Quests
{

	[Serializable]
	public abstract class QuestParams
	{
		[SerializeField] protected string _name;
		[SerializeField] protected string _goal;
		[SerializeField] protected ushort _goalIterationToComplete = 1;
		[SerializeField] protected ushort _captainExpGain = 10;
		[TextArea(1, 6)]
		[SerializeField] protected string _description;
		[SerializeField] protected Sprite _icon;
		[SerializeField] protected QuestSideID[] _newSideQuestsOnComplete;

		[SerializeField] protected bool _showNotification;

		public abstract Quest CreateQuest();

		public string Name => _name;

		public string Goal => _goal;

		public ushort GoalIterationToComplete => _goalIterationToComplete;
		public ushort CaptainExpGain => _captainExpGain;

		public string Description => _description;

		/// <summary>
		/// Replaces the description in place. Scenario quests copy their params when created, so
		/// the change reaches only scenario quests created afterwards, while side quests share this
		/// instance.
		/// </summary>
		public void InjectDescription(string s)
		{
			_description = s;
		}

		public Sprite Icon => _icon;

		public QuestSideID[] NewSideQuestsOnComplete => _newSideQuestsOnComplete;

		public bool ShowNotification => _showNotification;

		public QuestParams()
		{
			_goalIterationToComplete = 1;
		}
	}
}
