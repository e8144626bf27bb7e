/*
 * Trigger zone that spawns an enemy fort into the game scene, configures it from the marker's fort
 * preset and links its defeat to the combat handler. The fort is defeated either when its hull
 * stat reaches zero or when the marker's passed flag turns true from elsewhere. Both paths mark
 * the marker passed, loot the fort and hand FortDestroyed to the combat handler, which swaps the
 * fort for a dead model. Cancelling an interaction stops the attack and passes the hull and gun
 * maximums to their stats.
 */
using System.Collections;
using Combat;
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
    public class EnemyFortTriggerZone : NPCTriggerZone
    {
        [SerializeField] GameObject _deadFortModel;

        FortInitializer _fortInitializer;
        Quaternion _spawnedFortRotation;

        public override void Init(WorldObjectMarker marker)
        {
            base.Init(marker);

            // ReactiveProperty pushes its current value on subscribe, so an already passed marker
            // calls EnemyCrewMoraleDestroyedFromQuest at once; that call returns while the fort's
            // stats are unset.
            WorldObjectMarker.MarkerData.IsPassed
                .Subscribe(x =>
                {
                    if (x)
                    {
                        //marker passed
                        EnemyCrewMoraleDestroyedFromQuest();
                    }
                })
                .AddTo(this);

            if (WorldObjectMarker.MarkerData.IsPassed.Value)
            {
                //if already passed spawn dead fort
                SpawnDeadModel();
            }
        }
        /// <summary>
        /// Order matters: the fort must be spawned and assigned before the base coroutine and the
        /// initializer use it, and its stats are read only after the initializer finishes.
        /// </summary>
        protected override IEnumerator SpawnNPC()
        {
            _isNPCSpawned = true;
            Scene gameScene = SceneManager.GetSceneByName(SceneSpawner.GameSceneName);
            
            yield return SceneSpawner.RegisterSpawnCoroutine<EntityRefs>(gameScene, transform.parent,
                transform.position, _npcPrefab, (entityRefs) => {
                    // The as-cast leaves SpawnedNPCRefs null if the prefab's refs are not
                    // FortRefs.
                    SpawnedNPCRefs = entityRefs as FortRefs;
                }
            );

            yield return base.SpawnNPC();

            if (_spawnedMarkerSpot)
            {
                SpawnedNPCRefs.MarkerSpot = _spawnedMarkerSpot;
                _spawnedMarkerSpot.ForcedHidden = true;
            }

            _fortInitializer = SpawnedNPCRefs.Get<FortInitializer>();
            // Requires the marker's params to be a Fort; otherwise fortParams is null and the next
            // line throws.
            Fort fortParams = WorldObjectMarker.WorldObjectParams as Fort;

            _fortInitializer.SetData(fortParams.ShipPreset, fortParams.CrewPreset.GetSailorsData());
            yield return _fortInitializer.Init(SpawnedNPCRefs, WorldObjectMarker.Name, Object.FindObjectOfType<Resourcer>(), _combatHandler);

            // Snaps the fort to the zone and stores its rotation so the dead model spawns facing
            // the same way.
            SpawnedNPCRefs.transform.position = transform.position;
            _spawnedFortRotation = SpawnedNPCRefs.transform.rotation;
            _spawnedNPCStats = SpawnedNPCRefs.Get<EntityStats>();

            InitSpecificClasses();

            WorldObjectMarker.SetExploredState(true);
        }
        /// <summary>
        /// Until the fort is spawned and initialized, each call returns without setting
        /// InteractionStarted, so a later call can still start the interaction.
        /// </summary>
        protected override void StartInteraction()
        {
            if (InteractionStarted || !SpawnedNPCRefs) return;

            if (!SpawnedNPCRefs.Get<FortInitializer>().IsInitialized)
            {
                return;
            }

            StartSpecificInteraction();

            InteractionStarted = true;
        }
        /// <summary>
        /// The subscription lives as long as the fort object, and it fires for every hull value at
        /// or below zero; EnemyHullDestroyed uses the passed flag to act only once.
        /// </summary>
        protected void InitSpecificClasses()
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
        }
        /// <summary>
        /// Unlike the hull and quest paths, this neither loots nor sets the passed flag.
        /// </summary>
        public void ForceDestroyFromEncounter()
        {
            _combatHandler.OnEnemyShipDestroyed(SpawnedNPCRefs, FortDestroyed);
        }
        void EnemyHullDestroyed()
        {
            if (WorldObjectMarker.MarkerData.IsPassed.Value)
                return;

            Debug.Log("Enemy hull destroyed");

            WorldObjectMarker.SetPassedState(true);

            _combatHandler.LootEnemyShip(SpawnedNPCRefs, 1f, true);

            _combatHandler.OnEnemyShipDestroyed(SpawnedNPCRefs, FortDestroyed);
        }
        /// <summary>
        /// Returns before stats exist, and when the hull is exactly zero, which the hull path
        /// handles; otherwise it loots with the last argument false instead of true.
        /// </summary>
        void EnemyCrewMoraleDestroyedFromQuest()
        {
            if (_spawnedNPCStats == null)
                return;
            if (_spawnedNPCStats.GetStat(StatID.ShipHull).ValueFLOAT.Value == 0)
                return;
            
            WorldObjectMarker.SetPassedState(true);
                
            _combatHandler.LootEnemyShip(SpawnedNPCRefs, 1f, false);

            _combatHandler.OnEnemyShipDestroyed(SpawnedNPCRefs, FortDestroyed);
        }
        void FortDestroyed()
        {
            SpawnDeadModel();

            if (SpawnedNPCRefs != null)
            {
                Destroy(SpawnedNPCRefs.gameObject);
            }
        }
        /// <summary>
        /// _spawnedFortRotation is only set once SpawnNPC has run; the dead model is parented to
        /// this zone.
        /// </summary>
        void SpawnDeadModel()
        {
            GameObject deadModel = Instantiate(_deadFortModel, transform.position,
                _spawnedFortRotation);
            deadModel.transform.SetParent(transform);
        }

        /// <summary>
        /// Passes once the normalized escape distance from the fort is at least 0.5.
        /// </summary>
        protected override bool AlternativeCheck() => _combatHandler.GetNormalizedToEscapeDistanceFromCurrentEnemyShip(SpawnedNPCRefs) >= 0.5f;

        /// <summary>
        /// Extra cleanup runs only when the base class actually cancels.
        /// </summary>
        protected override bool CancelInteraction()
        {
            if (!base.CancelInteraction())
                return false;

            OnCancelInteractionSpecificActions();

            FullRepair();

            return true;
        }
        /// <summary>
        /// Returns when stats are missing or the fort is not alive; passes each stat's maximum to
        /// ModifyValue, and the ?. skips a stat that GetStat returns as null.
        /// </summary>
        void FullRepair()
        {
            if (_spawnedNPCStats == null || !_spawnedNPCStats.IsAlive.Value)
                return;
            
            var hull = _spawnedNPCStats.GetStat(StatID.ShipHull);
            hull?.ModifyValue(hull.MaxValue, false);
            var guns = _spawnedNPCStats.GetStat(StatID.ShipGuns);
            guns?.ModifyValue(guns.MaxValue, false);
        }
        protected override void StartSpecificInteraction()
        {
            base.StartSpecificInteraction();

            _combatHandler.ShipStartAttackingPlayer(SpawnedNPCRefs);
        }
        protected override void OnCancelInteractionSpecificActions()
        {
            _combatHandler.ShipStopAttackingPlayer(SpawnedNPCRefs);
        }
    }
}
