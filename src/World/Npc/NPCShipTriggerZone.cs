/*
 * Spawns and drives an NPC ship for a world marker. The spawn coroutine loads the ship scene, runs
 * the base marker spot setup, sets the ship up from the marker's ship and crew presets and
 * teleports it to the zone. Path and hunt orders can arrive before the ship exists, so they are
 * stored as flags and applied at the end of spawning, after the spawn rotation has used them to
 * face the path or the player. An interaction can only start once the ship is spawned and
 * initialized. Cancelling it returns the ship to the zone, stops it and repairs it fully.
 */
namespace World
{
    using Data;
    using AlvaNex;
    using Pathfinding;
    using global::Ship;
    using Stats;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class NPCShipTriggerZone : NPCTriggerZone
    {
        /// <summary>
        /// Holds the path from SetPathToFollow, whether the ship should hunt the player once
        /// spawned, and the last computed spawn rotation.
        /// </summary>
        private NPCShipInitializer _npcShipInitializer = null;
        private List<Vector3> _path = null;
        private bool _setPathToFollowOnSpawn = false;
        private bool _setPlayerShipToHuntOnSpawn = false;
        private Quaternion _spawnRotation;

        protected override IEnumerator SpawnNPC()
        {
            // Set first so that later distance updates do not start a second spawn while this
            // coroutine is still waiting.
            _isNPCSpawned = true;

            var scene = SceneManager.GetSceneByName(SceneSpawner.GameSceneName);
            var parent = transform.parent;

            // The callback stores the spawned refs; the as-cast gives null when they are not NPC
            // ship refs.
            yield return SceneSpawner.RegisterSpawnCoroutine<EntityRefs>(scene, parent, transform.position, _npcPrefab, (entityRefs =>
            {
                SpawnedNPCRefs = entityRefs as NPCShipRefs;
            }));

            SpawnedNPCRefs.EntityTransform.position = transform.position;

            // The base spawns the dynamic marker spot from components on SpawnedNPCRefs, so it
            // must run after the refs are assigned.
            yield return base.SpawnNPC();
            SpawnedNPCRefs.name = name;

            // Rotation is chosen before the pending flags are cleared below, because
            // GetSpawnRotation reads them.
            SetSpawnedNPCRefsRotation();
            
            _npcShipInitializer = SpawnedNPCRefs.Get<NPCShipInitializer>();
            
            // The marker's parameters are read as Ship parameters, which supply the ship preset
            // and the crew's sailor data.
            var ship = WorldObjectMarker.WorldObjectParams as Ship;

            _npcShipInitializer.SetData(ship.ShipPreset, ship.CrewPreset.GetSailorsData());
            yield return _npcShipInitializer.Init(SpawnedNPCRefs, WorldObjectMarker.Name, FindObjectOfType<Resourcer>(), _combatHandler);
            // After initialization, the root goes to the world origin and ShipMotor teleports the
            // ship to the zone position.
            SpawnedNPCRefs.transform.position = Vector3.zero;
            SpawnedNPCRefs.Get<ShipMotor>().TeleportShip(transform.position);

            _spawnedNPCStats = SpawnedNPCRefs.Get<ShipStats>();

            // Applies orders that arrived before the ship existed; clearing each flag first makes
            // it run only once.
            if (_setPathToFollowOnSpawn)
            {
                _setPathToFollowOnSpawn = false;
                SetPathToFollowForSpawnedEntity(_path);
            }
            
            if (_setPlayerShipToHuntOnSpawn)
            {
                _setPlayerShipToHuntOnSpawn = false;
                SetPlayerShipToHunt();
            }

            InitSpecific();
        }

        /// <summary>
        /// Runs once per interaction, and only after the ship is spawned and its initializer has
        /// finished; until then, later distance updates try again.
        /// </summary>
        protected override void StartInteraction()
        {
            if (InteractionStarted)
                return;

            if (!SpawnedNPCRefs)
                return;

            var npcShipInitializer = SpawnedNPCRefs.Get<NPCShipInitializer>();
            if (!npcShipInitializer.IsInitialized)
                return;

            StartSpecificInteraction();

            InteractionStarted = true;
        }

        private void SetSpawnedNPCRefsRotation()
        {
            var spawnRotation = GetSpawnRotation();

            // Identity means neither a path nor a hunt order gave a direction, so the ship copies
            // the player ship's heading. This also happens when the computed direction is exactly
            // world forward.
            SpawnedNPCRefs.EntityTransform.rotation = spawnRotation == Quaternion.identity? 
                FindObjectOfType<PlayerShipRefs>().EntityTransform.rotation : spawnRotation;
        }

        private Quaternion GetSpawnRotation()
        {
            // A path order takes priority, and the hunt order is tried only when the path gave
            // identity. For example, with both flags set and the first path point straight along
            // +Z, the result is identity and the player direction is used.
            var spawnRotation = _setPathToFollowOnSpawn ? SetSpawnRotationToFacePath() : Quaternion.identity;
            
            if (spawnRotation == Quaternion.identity)
                spawnRotation = _setPlayerShipToHuntOnSpawn ? SetSpawnRotationToFacePlayerShip() : Quaternion.identity;

            return spawnRotation;
        }

        protected virtual void InitSpecific() { }

        /// <summary>
        /// Returns false and does nothing when the base refuses, that is when no interaction is
        /// running or the marker is passed.
        /// </summary>
        protected override bool CancelInteraction()
        {
            if (!base.CancelInteraction())
                return false;
            
            var shipMotor = SpawnedNPCRefs.Get<ShipMotor>();
            
            shipMotor.TeleportShip(transform.position);
            shipMotor.ForceStop();
            
            OnCancelInteractionSpecificActions();
            
            // Repair runs after the specific cancel steps; ships that are dead or have no stats
            // are skipped inside.
            FullRepairShip();

            return true;
        }

        private void FullRepairShip()
        {
            if (_spawnedNPCStats == null
                || !_spawnedNPCStats.IsAlive.Value)
            {
                return;
            }

            var hull = _spawnedNPCStats.GetStat(StatID.ShipHull);

            // Hull, guns and sailing are each modified by their own MaxValue.
            hull.ModifyValue(hull.MaxValue, false);

            var guns = _spawnedNPCStats.GetStat(StatID.ShipGuns);

            guns.ModifyValue(guns.MaxValue, false);

            var crew = _spawnedNPCStats.GetStat(StatID.Sailing);

            crew.ModifyValue(crew.MaxValue, false);
        }

        /// <summary>
        /// An empty path is ignored and keeps any earlier path. Without a spawned ship, the path is
        /// stored and applied at spawn.
        /// </summary>
        public void SetPathToFollow(List<Vector3> path)
        {
            if (path.Count == 0)
                return;
            
            _path = path;
            
            if (SpawnedNPCRefs == null)
            {
                _setPathToFollowOnSpawn = true;
                return;
            }
            
            SetPathToFollowForSpawnedEntity(path);
        }

        /// <summary>
        /// Without a spawned ship, the hunt order is stored and applied at the end of SpawnNPC.
        /// </summary>
        public void HuntPlayerShip()
        {
            if (SpawnedNPCRefs == null)
            {
                _setPlayerShipToHuntOnSpawn = true;
                return;
            }

            SetPlayerShipToHunt();
        }
        
        private Quaternion SetSpawnRotationToFacePath()
        {
            _spawnRotation = Quaternion.LookRotation(_path[0] - SpawnedNPCRefs.EntityTransform.position);
            // Keeps only the yaw, so the ship stays level. It needs at least one path point, which
            // SetPathToFollow guarantees by rejecting empty paths.
            _spawnRotation = Quaternion.Euler(0f, _spawnRotation.eulerAngles.y, 0f);

            return _spawnRotation;
        }
        
        private Quaternion SetSpawnRotationToFacePlayerShip()
        {
            var playerShipPosition = FindObjectOfType<PlayerShipRefs>().EntityTransform.position;
            _spawnRotation = Quaternion.LookRotation(playerShipPosition - SpawnedNPCRefs.EntityTransform.position);
            _spawnRotation = Quaternion.Euler(0f, _spawnRotation.eulerAngles.y, 0f);

            return _spawnRotation;
        }

        private void SetPlayerShipToHunt()
        {
            var aiDestinationSetter = SpawnedNPCRefs.Get<AIDestinationSetterMC>();

            // Ships without an AIDestinationSetterMC are left unchanged.
            if (aiDestinationSetter != null)
            {
                aiDestinationSetter.SetSailsToFollowPath();
                aiDestinationSetter.HuntPlayerShip();
            }
        }

        private void SetPathToFollowForSpawnedEntity(List<Vector3> path)
        {
            var aiDestinationSetter = SpawnedNPCRefs.Get<AIDestinationSetterMC>();

            if (aiDestinationSetter != null)
            {
                aiDestinationSetter.SetSailsToFollowPath();
                aiDestinationSetter.SetPathToFollow(path);
            }
        }
    }
}
