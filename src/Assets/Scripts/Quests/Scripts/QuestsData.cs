/*
 * Asset holding the lists of scenario and side quest definitions. Actualize adds a default
 * definition for each enum ID still missing, and the sort methods reorder both lists by name or by
 * enum value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quests
{

	[CreateAssetMenu(menuName = "SO/Quests collection")]
	public class QuestsData : ScriptableObject
	{
		[SerializeField] private List<QuestParams_Scenario> _scenarioQuests = new List<QuestParams_Scenario>();
		[SerializeField] private List<QuestParams_Side> _sideQuests = new List<QuestParams_Side>();

		public List<QuestParams_Scenario> ScenarioQuests => _scenarioQuests;
		public List<QuestParams_Side> SideQuests => _sideQuests;

		private void Actualize()
		{
			// Scenario IDs start at _FinishQuestDONTTOUCH. An ID is skipped if it is not a defined
			// value, if every character of its name is an uppercase letter, or if the list already
			// has it. A name containing an underscore or a lowercase letter passes the uppercase
			// test and gets a new entry.
			for (QuestScenarioID i = QuestScenarioID._FinishQuestDONTTOUCH; i < QuestScenarioID.Count; ++i)
			{
				if (!System.Enum.IsDefined(typeof(QuestScenarioID), i) ||
				    i.ToString().All(char.IsUpper) ||
				    _scenarioQuests.FirstOrDefault(t => t.QuestID == i) != null) continue;
				_scenarioQuests.Add(new QuestParams_Scenario(i));
			}

			for ( QuestSideID i = QuestSideID.Side1; i < QuestSideID.Count; ++i )
			{
				if ( !System.Enum.IsDefined( typeof( QuestSideID ), i ) ||
				     i.ToString().All( char.IsUpper ) ||
				     _sideQuests.FirstOrDefault( t => t.QuestID == i ) != null ) continue;
				_sideQuests.Add( new QuestParams_Side( i ) );
			}
		}
		
		private void SortByName()
		{
			_scenarioQuests.Sort((questParams, paramsOther) =>
			{
				if (ReferenceEquals(this, paramsOther))
				{
					return 0;
				}

				if (paramsOther == null)
				{
					return 1;
				}

				// Ordinal comparison orders by character code, so uppercase names sort before
				// lowercase ones: "Zeta" comes before "alpha".
				return string.Compare(questParams.Name, paramsOther.Name, System.StringComparison.Ordinal);
			});
			
			_sideQuests.Sort((questParams, paramsOther) =>
			{
				if (ReferenceEquals(this, paramsOther))
				{
					return 0;
				}

				if (paramsOther == null)
				{
					return 1;
				}

				return string.Compare(questParams.Name, paramsOther.Name, System.StringComparison.Ordinal);
			});
		}
		
		private void SortByEnum()
		{
			_scenarioQuests.Sort((questParams, paramsOther) =>
			{
				if (ReferenceEquals(this, paramsOther))
				{
					return 0;
				}

				if (paramsOther == null)
				{
					return 1;
				}

				// Orders by the enum's underlying value, not its name.
				return questParams.QuestID.CompareTo(paramsOther.QuestID);
			});
			
			_sideQuests.Sort((questParams, paramsOther) =>
			{
				if (ReferenceEquals(this, paramsOther))
				{
					return 0;
				}

				if (paramsOther == null)
				{
					return 1;
				}

				return questParams.QuestID.CompareTo(paramsOther.QuestID);
			});
		}
	}
}
