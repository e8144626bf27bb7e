/*
 * Quest built from scenario params; QuestParamsScenario is null if it is given other params.
 */
namespace Quests
{

	public class QuestScenario : Quest
	{
		public QuestParams_Scenario QuestParamsScenario => QuestParams as QuestParams_Scenario;

		public QuestScenario(QuestParams questParams) : base(questParams)
		{
		}
	}
}
