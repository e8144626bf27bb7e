/*
 * Keeps per-fight counters for shots, hits, critical hits, lost sailors and damage to hull, guns,
 * sails and morale. There is one CombatStatistics object for each side, and
 * CombatStatisticsForFight pairs the two with the enemy. Each CombatStatistics subscribes to the
 * static sailor-death event when created and must be disposed to unsubscribe.
 */
using Ship;
using UnityEngine;

namespace Combat.Naval
{
	[System.Serializable]
	public class CombatStatistics : System.IDisposable
	{
		private EntityRefs _shipRefs;

		public int ShotsCount { get; set; }
		public int HitsCount { get; set; }
		public int HitsCriticalCount { get; set; }
		public int LostSailorsCount { get; set; }
		public float DamageDealt_Hull { get; set; }
		public float DamageDealt_Guns { get; set; }
		public float DamageDealt_Sails { get; set; }
		public float DamageDealt_Morale { get; set; }

		public CombatStatistics(EntityRefs shipRefs)
		{
			_shipRefs = shipRefs;
			Sailor.OnSailorDead += OnSailorDead;
		}

		public void Dispose()
		{
			Sailor.OnSailorDead -= OnSailorDead;
		}

		private void OnSailorDead(Sailor sailor)
		{
			// With no ship reference every sailor death is counted; otherwise only deaths of
			// sailors whose MasterShip is this ship.
			if (_shipRefs && sailor.MasterShip != _shipRefs)
				return;

			LostSailorsCount++;
		}
	}

	public class CombatStatisticsForFight
	{
		public EntityRefs EnemyRefs { get; private set; }
		public CombatStatistics CombatStatistics_Player { get; private set; }
		public CombatStatistics CombatStatistics_Enemy { get; private set; }

		public CombatStatisticsForFight(EntityRefs enemyRefs,
			CombatStatistics combatStatisticsPlayer,
			CombatStatistics combatStatisticsEnemy)
		{
			EnemyRefs = enemyRefs;
			CombatStatistics_Player = combatStatisticsPlayer;
			CombatStatistics_Enemy = combatStatisticsEnemy;
		}
	}
}
