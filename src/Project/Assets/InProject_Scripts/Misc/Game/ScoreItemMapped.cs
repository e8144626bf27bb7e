/*
 * Pairs a score item config with a raw count. GetScore converts the count through the config's
 * CalculateScore and logs the result.
 */
using UnityEngine;

namespace Game
{
	public class ScoreItemMapped
	{
		public ScoreItemData ScoreItemData { get; private set; }
		public int ScoreValue { get; private set; }

		public ScoreItemMapped(ScoreItemData scoreItemData)
		{
			ScoreItemData = scoreItemData;
		}

		public void IncrementScore()
		{
			ScoreValue++;
		}

		public void InjectScore(int v, bool add = false)
		{
			// With add true the value accumulates; otherwise it overwrites.
			ScoreValue = add ? ScoreValue + v : v;
		}

		public int GetScore()
		{
			Debug.Log($"Score {ScoreItemData.Type} = {ScoreItemData.CalculateScore(ScoreValue)}, ScoreValue = {ScoreValue}");
			return ScoreItemData.CalculateScore(ScoreValue);
		}
	}
}
