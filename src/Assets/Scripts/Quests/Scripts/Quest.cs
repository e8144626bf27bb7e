/*
 * Counts goal iterations in a reactive property and raises OnQuestComplete when the count reaches
 * the params' threshold. IterateGoal stops once the quest is complete, so the count never passes
 * the threshold and the event fires once.
 */
using System;
using UniRx;

namespace Quests
{

	public abstract class Quest
	{
		public QuestParams QuestParams { get; protected set; }

		public bool IsComplete
		{
			get
			{
				return GoalIterations.Value >= QuestParams.GoalIterationToComplete;
			}
		}

		public ReactiveProperty<ushort> GoalIterations { get; private set; } =
			new ReactiveProperty<ushort>();

		public event Action<Quest> OnQuestComplete = a => { };

		public Quest(QuestParams questParams)
		{
			QuestParams = questParams;
		}
		
		public void IterateGoal()
		{
			if ( IsComplete )
			{
				return;
			}

			GoalIterations.Value++;

			CheckCompletion();
		}

		private void CheckCompletion()
		{
			if ( IsComplete )
				OnQuestComplete( this );
		}
	}
}
