/*
 * Singleton holding the current game mode, logging each switch.
 */
using UnityEngine;

namespace Game
{
	public class GameMode : MonoSingleton<GameMode>
	{
		public GameModeID GameModeID { get; private set; }
		
		public void SwitchGameMode(GameModeID gameModeID)
		{
			Debug.Log($"Set mode {gameModeID}");
			GameModeID = gameModeID;
		}
	}
}
