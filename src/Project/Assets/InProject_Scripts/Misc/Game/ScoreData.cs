/*
 * Collects end-of-game score counters. Awake subscribes to day, trade and crit-death events, and
 * OnDestroy removes them. Init must run before any of those events fire, because every handler
 * searches _scoreItemsMapped, which Init builds. At game end the gold and crew-size items are
 * filled, and all items go to the score GUI.
 */
using System.Linq;
using Data;
using Sailors;
using Ship;
using ShipResources;
using UnityEngine;

namespace Game
{
	public class ScoreData : MonoBehaviour
	{
		[SerializeField] private ScoreItemData[] _scoreItems;

		/// <summary>
		/// Holds one counter per configured item. When a type has no configured item, the lookup
		/// returns null and ?. skips the update.
		/// </summary>
		private ScoreItemMapped[] _scoreItemsMapped;
		
		private WorkersRegistry _workersRegistry;
		private ShipResourcesHolder _shipResources;
		private Trade.TradePortsRegistry _tradePortsRegistry;
		
		private Resourcer _resourcer;
		
		private GUIScore _guiScore;
		
		private GameOverReason _gameOverReason;

		private void Awake()
		{			
			GameTime.OnDayPassed += OnDayPassed;
			Trade.TradeBook.OnBuyFromTrader += OnBuyFromTrader;
			Stats.SailorStats.OnSailorDeadByCritStat += OnSailorDeadByCritStat;
		}

		public void Init()
		{
			_scoreItemsMapped = new ScoreItemMapped[_scoreItems.Length];
			
			for (int i = 0; i < _scoreItems.Length; i++)
			{
				_scoreItemsMapped[i] = new ScoreItemMapped(_scoreItems[i]);
			}
			
			PlayerShipRefs shipRefs = FindObjectOfType<PlayerShipRefs>();
			_workersRegistry = shipRefs.Get<WorkersRegistry>();
			_shipResources = shipRefs.Get<ShipResourcesHolder>();
			_guiScore = FindObjectOfType<GUIScore>();
			_resourcer = FindObjectOfType<Resourcer>();
		}
		
		private void OnDestroy()
		{
			GameTime.OnDayPassed -= OnDayPassed;
			Trade.TradeBook.OnBuyFromTrader -= OnBuyFromTrader;
			Stats.SailorStats.OnSailorDeadByCritStat -= OnSailorDeadByCritStat;
		}
		
		private void OnCombatWin()
		{
			GetScoreMapped(ScoreItemData.ItemType.BattlesWon)?.IncrementScore();
		}

		private void OnDayPassed()
		{
			GetScoreMapped(ScoreItemData.ItemType.DaysPassed)?.IncrementScore();
		}

		private void OnShipHullDamaged(float health)
		{
			// Counts every damage report with health below 50. It does not record a single
			// minimum.
			if(health < 50) GetScoreMapped(ScoreItemData.ItemType.MinHullValue)?.IncrementScore();
		}

		private void OnBuyFromTrader()
		{
			GetScoreMapped(ScoreItemData.ItemType.ItemsBoughtFromTrader)?.IncrementScore();
		}

		private void OnSailorDeadByCritStat(Sailor sailor)
		{
			// Counts every crit-stat death, whatever the stat.
			GetScoreMapped(ScoreItemData.ItemType.SailorsDiedFromFatigue)?.IncrementScore();
		}

		public void SetGameOverReason(GameOverReason gameOverReason)
		{
			_gameOverReason = gameOverReason;
		}

		public void OnGameOver()
		{
			_guiScore.SetResult(false, _gameOverReason);
			OnGameEnd();
		}
		
		public void OnVictory()
		{
			_guiScore.SetResult(true, GameOverReason.Hull);
			OnGameEnd();
		}
		
		private void OnGameEnd()
		{
			UpdateFinishScoreItems();
			
			_guiScore.SetScoreData(_scoreItemsMapped);
			
			_guiScore.Show();
		}

		private void UpdateFinishScoreItems()
		{
			// Gold is money plus each resource's amount times its price. For example, 100 money
			// and 5 units at 20 give 200. Crew size is the count of alive workers.
			ScoreItemMapped gold = GetScoreMapped(ScoreItemData.ItemType.Gold);

			int total = _shipResources.Money.Value;
			
			foreach (var kvp in _shipResources.AvailableResources)
			{
				total += kvp.Value.Amount.Value * _resourcer.PricesCollection.GetPrice(kvp.Key);
			}
			
			gold?.InjectScore(total);
			
			GetScoreMapped(ScoreItemData.ItemType.CrewSize)?.InjectScore(_workersRegistry.AliveWorkers.Count);
		}

		private ScoreItemMapped GetScoreMapped(ScoreItemData.ItemType scoreItemType)
		{
			// If a type is configured twice, the first item wins. Returns null when no item has
			// the type.
			return _scoreItemsMapped.FirstOrDefault(t => t.ScoreItemData.Type == scoreItemType);
		}
	}
}
