/*
 * Asset pairing an Ink JSON text asset with one of three quest part kinds, both exposed read-only.
 */
using UnityEngine;

namespace Quests
{

	[CreateAssetMenu(menuName = "SO/QuestSO")]
	public class QuestSO : ScriptableObject
	{
		public enum UnityQuestPart
		{
			WildIslandUnityQuestPart
			, PirateIslandUnityQuestPart
			, ExpeditionUnityQuestPart
		}
		
		[SerializeField] private TextAsset _inkJSONAsset;
		[SerializeField] private UnityQuestPart _unityQuestPartType;

		public TextAsset InkJsonAsset => _inkJSONAsset;
		public UnityQuestPart UnityQuestPartType => _unityQuestPartType;
	}
}
