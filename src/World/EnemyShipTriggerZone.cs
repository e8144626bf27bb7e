/*
 * Trigger zone for hostile ships. Spawning waits until quests are initialized and, for a boss
 * ship, until the fort quest is complete. Once the ship is spawned, hull loss marks the marker
 * passed, loots the ship, advances quests and starts sinking; after the combat handler's callback,
 * the ship and the zone are destroyed 40 seconds later. Starting an interaction makes the ship
 * attack and shows its order icons, and cancelling stops the attack.
 */
using System.Collections;
using Combat;
using Combat.Naval;
using Data;
using AlvaNex;
using Quests;
using Ship;
using Ship.Buoyancy;
using Stats;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using static UI.SortingLayers;
using Math = System.Math;

namespace World
{
    public class EnemyShipTriggerZone : NPCShipTriggerZone
    {
        #region Fields

        CombatOrdersGUI _combatOrdersGUI;
        EnemyCombatOrders _spawnedShipCombatOrders;
        ShipCombatDamageDealer _shipCombatDamageDealer;
        QuestsHolder _questsHolder;
        #endregion

        /// <summary>
        /// Scene lookups run once here and are reused by the interaction methods.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _combatOrdersGUI = FindObjectOfType<CombatOrdersGUI>();
            _shipCombatDamageDealer = FindObjectOfType<ShipCombatDamageDealer>();
        }
        protected override void InitSpecific()
        {
            //subscribe on enemy destroyed
            _spawnedNPCStats.GetStat(StatID.ShipHull).ValueFLOAT
                .Subscribe(x =>
                {
                    if (x <= 0)
                    {
                        //enemy destoryed
                        EnemyHullDestroyed();
                    }
                })
                .AddTo(SpawnedNPCRefs);

            // Requires the ship's CombatOrders to be EnemyCombatOrders; any other type leaves the
            // field null and the next line throws.
            _spawnedShipCombatOrders = SpawnedNPCRefs.Get<CombatOrders>() as EnemyCombatOrders;

            if (_spawnedShipCombatOrders.CombatOrdersDictionary.ContainsKey(CombatOrderID.Maneuver))
            {
                SpawnedNPCRefs.Get<ShipSails>()
                    .SubscribeSpeedBonusToManeuverOrder(_spawnedShipCombatOrders.CombatOrdersDictionary[CombatOrderID.Maneuver]);
            }

            SpawnedNPCRefs.Get<AICombatOrdersController>().Init(SpawnedNPCRefs as NPCShipRefs);
        }
        protected override IEnumerator SpawnNPC()
        {
            // Looked up on first spawn and cached.
            if (_questsHolder == null)
            {
                _questsHolder = FindObjectOfType<QuestsHolder>();
            }

            QuestScenario finalBattleQuest = _questsHolder.GetScenarioQuest(QuestScenarioID.S_PI_DestroyFort);
            // && binds tighter than ||, so this reads: quests not initialized, or a boss ship
            // while the fort quest exists and is incomplete. Example: boss prefab with the fort
            // quest incomplete hides the marker and spawns nothing; with the fort quest missing,
            // the ship spawns.
            if (!_questsHolder.IsInitialized || _npcRefsPrefab is BossEnemyShipRefs && finalBattleQuest != null && !finalBattleQuest.IsComplete)
            {
                if (_spawnedMarkerSpot)
                {
                    _spawnedMarkerSpot.ForcedHidden = true;
                }
                yield break;
            }

            yield return base.SpawnNPC();

            if (_spawnedMarkerSpot)
            {
                SpawnedNPCRefs.MarkerSpot = _spawnedMarkerSpot;
            }
        }

        protected override bool AlternativeCheck()
        {
            // True only when the normalized escape distance is within 0.0001 of 1, and false when
            // there is no combat handler.
            return _combatHandler && Math.Abs(_combatHandler.GetNormalizedToEscapeDistanceFromCurrentEnemyShip(SpawnedNPCRefs) - 1) < 0.0001;
        }
        void EnemyHullDestroyed()
        {
            // Setting the passed flag straight after this check makes later hull updates at zero
            // return here.
            if (WorldObjectMarker.MarkerData.IsPassed.Value)
                return;

            WorldObjectMarker.SetPassedState(true);

            Debug.Log("Enemy hull destroyed");
            
            _combatHandler.LootEnemyShip(SpawnedNPCRefs, 1f, true);

            _combatHandler.OnEnemyShipDestroyed(SpawnedNPCRefs, ActuallyDestroyShip);
            ShipDestroyed();
            // Sinking starts at once, independent of when the handler calls ActuallyDestroyShip.
            SpawnedNPCRefs.Get<FloatingBody>().StartSink();
        }
        void ActuallyDestroyShip()
        {
            // Invoke finds the method by its name string after 40 seconds, so renaming
            // DelayedDestroy means changing this string too.
            Invoke("DelayedDestroy", 40);
        }
        void ShipDestroyed()
        {
            //update tutorial quests
            QuestsHolder questsHolder = FindObjectOfType<QuestsHolder>();
            // In tutorial scenarios, advances every incomplete scenario quest whose ID, compared
            // as a ushort, is below 30031.
            if (QuestsAccessor.IsScenarioTutorial)
            {
                foreach (QuestScenario scenarioQuest in questsHolder.AllScenarioQuests)
                {
                    if ((ushort) scenarioQuest.QuestParamsScenario.QuestID < 30031 && !scenarioQuest.IsComplete)
                    {
                        scenarioQuest.IterateGoal();
                    }
                }
            }
            // A boss kill also advances the flagship quest, if that quest exists.
            if (_npcRefsPrefab is BossEnemyShipRefs)
            {
                Quest questDestroyFlagman = questsHolder.GetScenarioQuest(QuestScenarioID.S_PI_DestroyFlagman);
                questDestroyFlagman?.IterateGoal();
            }
            
            WorldObjectMarker.SetPassedState(true);
        }
        void DestroyTriggerZone()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Destroys the ship first, then this zone's own GameObject.
        /// </summary>
        protected void DelayedDestroy()
        {
            Destroy(SpawnedNPCRefs.gameObject);
            DestroyTriggerZone();
        }


        protected override void StartSpecificInteraction()
        {
            _combatHandler.ShipStartAttackingPlayer(SpawnedNPCRefs);

            _spawnedShipCombatOrders.AddOrderIconsForGUI();
        }
        protected override void OnCancelInteractionSpecificActions()
        {
            _combatHandler.ShipStopAttackingPlayer(SpawnedNPCRefs);
        }
    }
}
