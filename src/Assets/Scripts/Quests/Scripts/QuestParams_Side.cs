/*
 * Side quest definition keyed by a side quest ID; CreateQuest passes this same instance to
 * QuestSide, so all its quests share these params.
 */
using System;
using UnityEngine;

namespace Quests
{

	[Serializable]
	public class QuestParams_Side : QuestParams
	{
		[SerializeField] private QuestSideID _questID;
		public QuestSideID QuestID => _questID;

		public QuestParams_Side(QuestSideID questID)
		{
			_questID = questID;
			_name = _questID.ConvertToString();
		}

		public override Quest CreateQuest()
		{
			return new QuestSide(this);
		}
	}
}
