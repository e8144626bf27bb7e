/*
 * Tracks which enemy ships and forts are fighting the player, keeps a pair of statistics objects
 * for each fight, and drives the combat state from that set. Enemies enter through
 * ShipStartAttackingPlayer and leave through ShipStopAttackingPlayer or OnEnemyShipDestroyed, and
 * each of these calls CheckForCombat, which sets the static IsInCombat flag, raises OnCombatStart
 * or OnCombatEnd and switches the game mode. After a kill, LootEnemyShip fills the last-looted
 * resource and sailor lists, OnEnemyShipDestroyed passes them to the post-combat window, and
 * ConfirmEndBattle moves the chosen sailors to the player's ship and destroys the wreck. Init must
 * run first, because it caches the player ship and GUI references.
 */
using CameraControl;
using CaptainExp;
using Encounters;
using Interactables;
using AlvaNex;
using Misc;
using Pathfinding;
using EldaTro;
using Sailors;
using Ship;
using ShipResources;
using ShipShooting;
using System;
using System.Collections.Generic;
using System.Linq;
using Tasks;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Combat.Naval
{
	public class CombatHandler : MonoBehaviour
	{
		[SerializeField] private WorldObjectEncountersData _boardingEventData;
		
		public void Init(
			CameraControl.CameraControl cameraControl,
			EncounterProcessor encounterProcessor,
			EncountersData encountersData)
		{
			_cameraControl = cameraControl;
			_encounterProcessor = encounterProcessor;
			_encountersData = encountersData;

			// Scene lookups run once here; every later method uses these cached references, so
			// calling them before Init ends in a null reference.
			_playerShipRefs = FindObjectOfType<PlayerShipRefs>();
			_playerShipTransform = _playerShipRefs.EntityTransform;
			_playerShipCannons = _playerShipRefs.Get<ShipCannons>();

			_battleBottomPanelGUI = FindObjectOfType<GUICombat>();
			_captainExp = FindObjectOfType<CaptainExp.CaptainExp>();

			// IsInCombat is static, so resetting it here starts a new handler out of combat even
			// if an earlier one left it true.
			IsInCombat.Value = false;
		}

		/// <summary>
		/// Disposing here removes the statistics' subscriptions to the static sailor-death event,
		/// so they do not outlive the component.
		/// </summary>
		private void OnDisable()
		{
			DisposeAllStatistics();
		}

		private void DisposeAllStatistics()
		{
			// Iterates backwards because DisposeFightStatistics removes each entry from this same
			// list.
			for (int i = _combatStatisticsForFights.Count - 1; i >= 0; i--)
			{
				var stats = _combatStatisticsForFights[i];
				DisposeFightStatistics(stats);
			}
		}

		private void DisposeFightStatistics(CombatStatisticsForFight combatStatisticsForFight)
		{
			combatStatisticsForFight.CombatStatistics_Player.Dispose();
			combatStatisticsForFight.CombatStatistics_Enemy.Dispose();
			_combatStatisticsForFights.Remove(combatStatisticsForFight);
		}

		public void ShipStartAttackingPlayer(EntityRefs enemy)
		{
			// A repeat call for an enemy already in combat returns early, so no second statistics
			// pair is created for it.
			if (EnemiesInCombat.Contains(enemy))
				return;

			var combatStatistics =
				new CombatStatisticsForFight(enemy, new CombatStatistics(_playerShipRefs), new CombatStatistics(enemy));

			_combatStatisticsForFights.Add(combatStatistics);

			// Forts skip the AI movement step; for ships the destination setter is optional and is
			// used only if present.
			if (enemy is not FortRefs)
			{
				var aiDestinationSetterMC = enemy.Get<AIDestinationSetterMC>();
				if (aiDestinationSetterMC)
				{
					aiDestinationSetterMC.StartBattle();
					aiDestinationSetterMC.SetSailsOnBattleStart();
				}
			}

			enemy.Get<ShipCannons>().SetTarget(_playerShipRefs);
			EnemiesInCombat.Add(enemy);
			_battleBottomPanelGUI.AddEnemyInfoBlock(enemy, _cameraControl);
			// The enemy is added before this check, so the count is non-zero and the first enemy
			// of a fight triggers OnCombatStart.
			CheckForCombat();
		}

		public void ShipStopAttackingPlayer(EntityRefs entity)
		{
			if (entity is not FortRefs)
			{
				var aiDestinationSetterMC = entity.Get<AIDestinationSetterMC>();
				if (aiDestinationSetterMC)
					aiDestinationSetterMC.EndBattle();
			}

			EnemiesInCombat.Remove(entity);
			PlayerShipCannons.PlayerDistanceToTargetFit(entity, false, 0f);
			_battleBottomPanelGUI.RemoveEnemyInfoBlock(entity);
			var combatStatistics = GetCombatStatisticsForFight(entity);
			DisposeFightStatistics(combatStatistics);
			CheckForCombat();
		}

		/// <summary>
		/// Removes the killed enemy, awards its kill experience to the captain and shows the
		/// post-combat window with that fight's statistics and whatever LootEnemyShip last stored;
		/// onOkClicked is kept and invoked later from ConfirmEndBattle.
		/// </summary>
		public void OnEnemyShipDestroyed(
			EntityRefs entity,
			Action onOkClicked)
		{
			// Remembered for ConfirmEndBattle, which takes sailors from this ship and then
			// destroys it.
			_lastDestroyedEnemyShip = entity;

			EnemiesInCombat.Remove(entity);
			_captainExp.AddExp((ushort) entity.Get<ExperienceGainOnKill>().Experience);
			CheckForCombat();
			_onEndCombatWindowClosed = onOkClicked;

			_battleBottomPanelGUI.RemoveEnemyInfoBlock(entity);

			CombatStatisticsForFight combatStatistics = GetCombatStatisticsForFight(entity);
			// When no statistics pair exists, the window is not shown and the quest step is not
			// advanced.
			if (combatStatistics == null)
			{
				Debug.Log($"No combat statistics found for {entity}!");
				return;
			}

			FindObjectOfType<GUIPostCombat>().Show(
				this,
				combatStatistics.CombatStatistics_Player,
				combatStatistics.CombatStatistics_Enemy,
				_lastLootedResources,
				_lastLootedSailors);

			// Disposal comes after Show; Dispose only unsubscribes from sailor deaths, so the
			// counters the window received keep their values.
			DisposeFightStatistics(combatStatistics);

			// The quest step is requested on each win until the accessor reports it done; after
			// that the flag skips the call.
			if (_goalWinCombatCompleted == false)
				_goalWinCombatCompleted = Quests.QuestsAccessor.IterateScenarioQuestStepByStep(Quests.QuestScenarioID.TTR_WinCombat);

		}

		private CombatStatisticsForFight GetCombatStatisticsForFight(EntityRefs entity)
		{
			return _combatStatisticsForFights.FirstOrDefault(t => t.EnemyRefs == entity);
		}

		/// <summary>
		/// Returns the player-to-enemy distance as a fraction of ESCAPE_FROM_BATTLE_DISTANCE,
		/// clamped to 0..1: 1250 units gives 0.5 and 3000 units gives 1. A null enemy, one not in
		/// combat or one without a transform gives 0.
		/// </summary>
		public float GetNormalizedToEscapeDistanceFromCurrentEnemyShip(EntityRefs enemyRefs)
		{
			float distance = 0f;

			if (enemyRefs == null)
			{
				return 0f;
			}

			if (EnemiesInCombat.Contains(enemyRefs) && enemyRefs.EntityTransform)
			{
				distance = (_playerShipTransform.position - enemyRefs.EntityTransform.position).magnitude /
				           ESCAPE_FROM_BATTLE_DISTANCE;
			}

			return Mathf.Clamp(distance, 0, 1f);
		}

		/// <summary>
		/// The count of this list alone decides IsInCombat in CheckForCombat.
		/// </summary>
		public List<EntityRefs> EnemiesInCombat { get; private set; } = new List<EntityRefs>();
		public const float ESCAPE_FROM_BATTLE_DISTANCE = 2500f;
		public const float BOARDING_DISTANCE = 100f;
		private PlayerShipRefs _playerShipRefs;
		private Transform _playerShipTransform;
		private ShipCannons _playerShipCannons;
		/// <summary>
		/// Filled by LootEnemyShip and handed to the post-combat window; each loot call clears both
		/// lists first.
		/// </summary>
		private List<ShipResources.Resource> _lastLootedResources = new List<ShipResources.Resource>();
		private List<Sailor> _lastLootedSailors = new List<Sailor>();

		// POST - COMBAT LOOT
		private float _lootResourceTypesCountChance = 0.6f;

		private EntityRefs _lastDestroyedEnemyShip;
		private Action _onEndCombatWindowClosed;
		/// <summary>
		/// Initialised with empty delegates so Invoke needs no null check when nobody has
		/// subscribed.
		/// </summary>
		public static event Action OnCombatStart = delegate { };
		public static event Action OnCombatEnd = delegate { };

		private List<CombatStatisticsForFight> _combatStatisticsForFights =
			new List<CombatStatisticsForFight>();

		private GUICombat _battleBottomPanelGUI;
		private CaptainExp.CaptainExp _captainExp;
		private CameraControl.CameraControl _cameraControl;
		private EncounterProcessor _encounterProcessor;
		private EncountersData _encountersData;
		public static ReactiveProperty<bool> IsInCombat { get; private set; } = new ReactiveProperty<bool>();

		/// <summary>
		/// The previous flag is read before the update, so CombatStart can tell a new fight from
		/// another enemy joining; CombatEnd has no such guard and runs on every call that finds no
		/// enemies.
		/// </summary>
		private void CheckForCombat()
		{
			var prevIsInCombat = IsInCombat.Value;
			IsInCombat.Value = EnemiesInCombat.Count > 0;

			if (IsInCombat.Value)
				CombatStart(prevIsInCombat);
			else
				CombatEnd();

			UpdateGameMode();
		}

		/// <summary>
		/// Battle while any enemy remains; otherwise Battle falls back to Sailing, and any other
		/// current mode is passed to SwitchGameMode unchanged.
		/// </summary>
		private static void UpdateGameMode()
		{
			Game.GameMode.Me.SwitchGameMode(
				IsInCombat.Value
					? Game.GameModeID.Battle
					: (Game.GameMode.Me.GameModeID == Game.GameModeID.Battle ? Game.GameModeID.Sailing : Game.GameMode.Me.GameModeID));
		}

		private void CombatStart(bool wasInCombat)
		{
			// Only the change from no combat to combat fires OnCombatStart and the quest step.
			if (wasInCombat == false)
			{
				if (_goalStartCombatCompleted == false)
					_goalStartCombatCompleted = Quests.QuestsAccessor.IterateScenarioQuestStepByStep(Quests.QuestScenarioID.TTR_ReachEnemyShipOnMap);

				OnCombatStart.Invoke();
				Debug.Log("Battle started");
			}
		}

		/// <summary>
		/// Takes the first encounter of the first chain at the first island point of the boarding
		/// data, finds its definition in the encounters data, and starts it with an entry built
		/// from -1 and single-element lists.
		/// </summary>
		public void StartBoardingEvent()
		{
			var encounterID = _boardingEventData.EncounterIslandPoints[0].EncounterChains[0].Encounters[0].EncounterID;
			var encounterData = _encountersData.Encounters.Find(t => t.EncounterID == encounterID);
			var encounterDataEntry = new EncounterDataEntry(-1, new List<byte> {0}, new List<byte> {0},
				new List<byte> {0}, new List<int[]>(1) {new int[1]}, new List<int[]>(1) {new int[1]},
				new List<int[]>(1) {new int[1]});

			// Encounter data and BoardingFinished as its finish callback are registered before the
			// event itself starts.
			_encounterProcessor.StartEncounterData(_boardingEventData, BoardingFinished);
			_encounterProcessor.StartEvent(encounterDataEntry, encounterData);
		}

		public void BoardingFinished()
		{
			// Passes float.MinValue, the most negative float, to ModifyHull on the boarded enemy,
			// then clears the shared boarding data.
			CurrentBoardingData.Enemy.Get<Stats.NPCShipStatsModifier>().ModifyHull(float.MinValue);
			CurrentBoardingData.Clear();
		}

		private void CombatEnd()
		{
			Debug.Log("Battle ended");
			OnCombatEnd.Invoke();
		}

		/// <summary>
		/// Returns the statistics of whoever shoots at target. For the player as target, the fight
		/// is found through the player's current cannon target and the enemy side is returned; for
		/// any other target, its own fight gives the player side.
		/// </summary>
		public CombatStatistics GetCombatStatisticsShooter(Ship.EntityRefs target)
		{
			bool isTargetPlayer = target is PlayerShipRefs;
			var combatStatistics = isTargetPlayer
				? GetCombatStatisticsForFight(_playerShipCannons.TargetRefs.Value)
				: GetCombatStatisticsForFight(target);

			if (combatStatistics == null)
			{
				Debug.Log($"No combat statistics found for {target}!");
				return null;
			}

			return isTargetPlayer ? combatStatistics.CombatStatistics_Enemy : combatStatistics.CombatStatistics_Player;
		}

		/// <summary>
		/// Mirror of GetCombatStatisticsShooter that returns the target's own side, and logs an
		/// error rather than a plain message when no fight matches.
		/// </summary>
		public CombatStatistics GetCombatStatistics(Ship.EntityRefs shipRefs)
		{
			bool isTargetPlayer = shipRefs is PlayerShipRefs;
			var combatStatistics = isTargetPlayer
				? GetCombatStatisticsForFight(_playerShipCannons.TargetRefs.Value)
				: GetCombatStatisticsForFight(shipRefs);

			if (combatStatistics == null)
			{
				Debug.LogError($"No combat statistics found for {shipRefs}");
				return null;
			}

			return isTargetPlayer ? combatStatistics.CombatStatistics_Player : combatStatistics.CombatStatistics_Enemy;
		}

		public void LootEnemyShip(Ship.EntityRefs shipRefs, float lootPercent, bool shipSank)
		{
			ShipResourcesHolder shipResourcesHolder = shipRefs.Get<ShipResourcesHolder>();
			WorkersRegistry enemySailorsRegistry = shipRefs.Get<WorkersRegistry>();
			WorkplacesRegistry enemyWorkplacesRegistry = shipRefs.Get<WorkplacesRegistry>();

			WorkersRegistry playerSailorsRegistry = _playerShipRefs.Get<WorkersRegistry>();
			ShipResourcesHolder playerResourcesHolder = _playerShipRefs.Get<ShipResourcesHolder>();

			_lastLootedResources.Clear();

			// The number of resource types to take is 60% of the types that have a positive amount
			// and are salvageable or boardable, truncated: 5 such types give 3, and a single type
			// gives 0, so nothing is looted.
			int resourcesTypesToAdd =
				(int) (shipResourcesHolder.AvailableResources
					.Values.Count(t =>
						(t.ResourceOptions.IsSalvageable || t.ResourceOptions.IsAbordagable) &&
						t.Amount.Value > 0) * _lootResourceTypesCountChance);

			List<ShipResources.Resource> availableResources = new List<ShipResources.Resource>();
			foreach (KeyValuePair<InteractableObjectID, ShipResources.Resource> res in shipResourcesHolder
				.AvailableResources)
			{
				// Without a boarding enemy only salvageable resources qualify, during boarding
				// only boardable ones; the count above accepts either, so the loop below also
				// stops when candidates run out.
				bool isRightContextAction = CurrentBoardingData.Enemy == null
					? res.Value.ResourceOptions.IsSalvageable
					: res.Value.ResourceOptions.IsAbordagable;

				if (res.Value.Amount.Value > 0 && isRightContextAction)
				{
					// Scaled amounts are truncated but never zero: 7 units at a lootPercent of 0.1
					// give 0, which is raised to 1.
					int newResourceAmount = (int) (res.Value.Amount.Value * lootPercent);
					availableResources.Add(new ShipResources.Resource(res.Value.ResourceOptions, res.Key,
						newResourceAmount == 0 ? 1 : newResourceAmount));
				}
			}

			for (var i = 0; i < resourcesTypesToAdd; i++)
			{
				if (i >= availableResources.Count)
					break;

				// Each picked type is removed from the candidates afterwards, so no type is taken
				// twice.
				int getRandom = Randomizer.GetRandom(0, availableResources.Count);
				_lastLootedResources.Add(availableResources[getRandom]);
				playerResourcesHolder.AddResource(availableResources[getRandom].InteractableObjectType,
					availableResources[getRandom].Amount.Value);
				availableResources.RemoveAt(getRandom);
			}

			for (int i = 0; i < enemyWorkplacesRegistry.WorkplacesCount; i++)
			{
				enemyWorkplacesRegistry.Workplaces[i].RemoveAllWorkers();
			}

			// Every alive player sailor gets 25 experience, doubled to 50 for those with the
			// Gunner specialization.
			for (int i = 0; i < playerSailorsRegistry.AliveWorkers.Count; i++)
			{
				int expToAdd = 25;
				if (playerSailorsRegistry.AliveWorkers[i].Sailor.SailorStats.SailorSpecializationParams.Value != null
				    && playerSailorsRegistry.AliveWorkers[i].Sailor.SailorStats.SailorSpecializationParams.Value
					    .SpecializationID == Stats.SailorSpecializationID.Gunner)
				{
					expToAdd *= 2;
				}

				playerSailorsRegistry.AliveWorkers[i].Sailor.SailorStats.AddExp(expToAdd);
			}

			_lastLootedSailors.Clear();
			// The captain is removed before the random picks, so the captured sailors are drawn
			// from the rest of the crew.
			enemySailorsRegistry.RemoveWorker(enemySailorsRegistry.Captain);
			// Captures no more than the boarding survivors and no more than the remaining crew: 4
			// survivors with 3 alive sailors takes 3.
			var sailorsCount = Mathf.Min(CurrentBoardingData.EnemySailorsLeftAfterBoarding,
				enemySailorsRegistry.AliveWorkers.Count);

			for (int i = sailorsCount; i > 0; i--)
			{
				// Each captured sailor is removed from the enemy registry and recorded for the
				// post-combat window.
				int getRandom = Randomizer.GetRandom(0, enemySailorsRegistry.AliveWorkers.Count);
				var getSailorRndom = enemySailorsRegistry.AliveWorkers[getRandom];
				enemySailorsRegistry.RemoveWorker(getSailorRndom);
				_lastLootedSailors.Add(getSailorRndom.Sailor);
			}
		}

		/// <summary>
		/// Moves the chosen sailors onto the player's ship, kills the rest of the enemy crew,
		/// destroys the wreck, then runs the callback stored by OnEnemyShipDestroyed and refreshes
		/// the game mode.
		/// </summary>
		public void ConfirmEndBattle(List<Sailor> takenSailors)
		{
			WorkersRegistry enemySailorsRegistry = _lastDestroyedEnemyShip.Get<WorkersRegistry>();
			WorkersRegistry playerSailorsRegistry = _playerShipRefs.Get<WorkersRegistry>();
			PathfindingManager pathfindingManager = _playerShipRefs.Get<PathfindingManager>();
			PathfindingMultithreading pathfindingMultithreading = _playerShipRefs.Get<PathfindingMultithreading>();
			CaptainSkills.CaptainSkillsHolder captainSkillsHolder = FindObjectOfType<CaptainSkills.CaptainSkillsHolder>();

			//add sailors
			for (int i = 0; i < takenSailors.Count; i++)
			{
				// Once the player crew reaches MAX_SAILORS, each further chosen sailor is killed
				// silently instead of joining.
				if (playerSailorsRegistry.AliveWorkers.Count >= playerSailorsRegistry.MAX_SAILORS.Value)
				{
					takenSailors[i].SailorStats.SilentKill();
					continue;
				}

				TaskWorker takenSailorWorker = takenSailors[i].TaskWorker;
				takenSailorWorker.transform.SetParent(_playerShipRefs.SailorsRoot);
				takenSailorWorker.Sailor.transform.localPosition = Vector3.zero;
				enemySailorsRegistry.RemoveWorker(takenSailorWorker);
				playerSailorsRegistry.AddWorker(takenSailorWorker, true);

				// The task manager is unsubscribed before Init rebinds the worker to the player
				// ship and is subscribed again afterwards; its tasks are then cleared and
				// restarted, so nothing queued on the enemy ship carries over.
				takenSailorWorker.WorkerTaskManager.Unsubscribe();
				takenSailorWorker.Init(_playerShipRefs, takenSailorWorker.Sailor, true);
				takenSailorWorker.Sailor.SailorAttributes.AssignCaptainSkill(captainSkillsHolder);
				takenSailorWorker.Sailor.SailorAttributes.Recalculate();
				takenSailorWorker.Sailor.MasterShip = _playerShipRefs;
				takenSailorWorker.WorkerTaskManager.Subscribe();
				takenSailorWorker.WorkerTaskManager.ClearAllTasks();
				takenSailorWorker.WorkerTaskManager.InitTasksExecution();
				var gridID = EldaTro.GridID.MainDeck;
				// The sailor is placed on the player's main deck grid; if that grid is not found,
				// the sailor's pathfinding is left as it was.
				var grid = pathfindingManager.Grids.Find(t => t.GridID == gridID);
				if (grid)
				{
					var pathfindingUnit = takenSailorWorker.Sailor.PathfindingUnit;
					pathfindingUnit.KillAllCoroutines();
					pathfindingUnit.Init(pathfindingManager, pathfindingMultithreading);
					pathfindingUnit.CurrentGrid = grid;
					pathfindingUnit.StandOnNearestWalkableNode();
					pathfindingUnit.CurrentMovementType = grid.GetMovementTypeSO(pathfindingUnit);
				}

				takenSailorWorker.Sailor.transform.localPosition = Vector3.zero;
				takenSailorWorker.WorkerTaskManager.ClearAllTasks();
				takenSailorWorker.GetComponent<PointerInteractable>().enabled = true;
			}

			//kill remaining
			for (int i = enemySailorsRegistry.AliveWorkers.Count - 1; i >= 0; i--)
			{
				enemySailorsRegistry.AliveWorkers[i].Sailor.SailorStats.SilentKill();
			}


			if (_lastDestroyedEnemyShip != null)
				Destroy(_lastDestroyedEnemyShip.SailorsRoot.gameObject);

			Transform shipRoot = null;

			if (_lastDestroyedEnemyShip != null)
				shipRoot = _lastDestroyedEnemyShip.GetComponentInChildren<Ship.EntityInitializer>().transform.parent;

			if (shipRoot)
			{
				// Every MonoBehaviour under the ship root is destroyed before the root object
				// itself.
				MonoBehaviour[] mbs = shipRoot.GetComponentsInChildren<MonoBehaviour>();
				for (int i = mbs.Length - 1; i >= 0; i--)
				{
					Destroy(mbs[i]);
				}

				Destroy(shipRoot.gameObject);
			}

			_onEndCombatWindowClosed?.Invoke();
			UpdateGameMode();

			if (_goalCombatPostGUIClosedCompleted == false)
				_goalCombatPostGUIClosedCompleted = Quests.QuestsAccessor.IterateScenarioQuestStepByStep(Quests.QuestScenarioID.TTR_CloseCombatVictoryUi);
		}

		/// <summary>
		/// Shared static state; LootEnemyShip reads a null Enemy here as "no boarding" and loots
		/// salvageable resources instead of boardable ones.
		/// </summary>
		public static BoardingData CurrentBoardingData = new BoardingData();
		private bool _goalStartCombatCompleted;
		private bool _goalWinCombatCompleted;
		private bool _goalCombatPostGUIClosedCompleted;
	}
}
