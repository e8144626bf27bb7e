/*
 * Base zone that spawns an NPC when the player ship comes within range, then starts or cancels an
 * interaction with it. The caller passes the ship distance to UpdateDistanceToPlayerShip. That
 * method spawns once below the spawn distance and starts the interaction below the close border
 * while sailing or in battle. It cancels the interaction when the subclass's alternative check
 * reports the player too far. Spawning creates a dynamic marker spot, and destroying the zone
 * destroys the spawned NPC.
 */
namespace World
{
    using global::Ship;
    using Stats;
    using System;
    using System.Collections;
    using UnityEngine;

    public class NPCTriggerZone : WorldObjectWithEncounterData
    {
        /// <summary>
        /// The empty delegate default lets Invoke run without a null check.
        /// </summary>
        public event Action OnSpawnedNPCRefsGameObjectDestroyed = delegate {};

        public float DistanceToPlayerShip { get; protected set; }
        public EntityRefs SpawnedNPCRefs { get; protected set; } = null;

        [SerializeField] protected EntityRefs _npcRefsPrefab = null;
        [SerializeField] protected float _borderMax = 2000f;
        /// <summary>
        /// The NPC spawns when the ship distance drops below this value.
        /// </summary>
        [SerializeField] protected float _spawnDistance = 100000f;
        [SerializeField] protected SceneReference _npcPrefab = null;

        /// <summary>
        /// An interaction starts below this distance; it is set in code, not serialized.
        /// </summary>
        protected float _borderClose = 600f;

        protected bool _isNPCSpawned = false;

        public bool InteractionStarted { get; protected set; }

        protected EntityStats _spawnedNPCStats = null;
        protected MarkerSpot _spawnedMarkerSpot = null;

        protected Combat.Naval.CombatHandler _combatHandler = null;

        public override void Init(WorldObjectMarker marker)
        {
            _combatHandler = FindObjectOfType<Combat.Naval.CombatHandler>();

            base.Init(marker);
        }

        public IEnumerator UpdateDistanceToPlayerShip(float distance)
        {
            DistanceToPlayerShip = distance;

            // A passed marker stops all processing here, spawning included.
            if (WorldObjectMarker.MarkerData.IsPassed.Value)
                yield break;

            // Waits for the whole spawn to finish before the interaction checks below.
            if (distance < _spawnDistance && !_isNPCSpawned)
                yield return StartCoroutine(SpawnNPC());

            if (_isNPCSpawned && distance < _borderClose && !InteractionStarted)
                if (MonoSingleton<Game.GameMode>.Me.GameModeID == Game.GameModeID.Sailing
                    || MonoSingleton<Game.GameMode>.Me.GameModeID == Game.GameModeID.Battle)
                    StartInteraction();

            // AlternativeCheck returns false by default, so only subclasses that override it
            // cancel interactions from here.
            if (_isNPCSpawned && AlternativeCheck())
                OnDistanceToPlayerBecameTooGreat();
        }

        protected virtual bool AlternativeCheck() { return false; }

        protected virtual IEnumerator SpawnNPC()
        {
            SpawnMarkerSpot();
            yield return null;
        }

        /// <summary>
        /// Requires SpawnedNPCRefs to be set and to carry DynamicMarkerSpotSpawnParams; the spawned
        /// spot follows the transform those params give.
        /// </summary>
        private void SpawnMarkerSpot()
        {
            var dynamicMarkerSpotSpawnParams = SpawnedNPCRefs.Get<DynamicMarkerSpotSpawnParams>();


            _spawnedMarkerSpot = WorldObjectMarker.MarkersSpotsSpawner.
            SpawnDynamicMarkerSpot(
                    WorldObjectMarker, dynamicMarkerSpotSpawnParams.MarkerSpotPrefab,
                    dynamicMarkerSpotSpawnParams.FollowTransform);
        }

        protected virtual void StartInteraction() { }
        protected virtual void StartSpecificInteraction() { }

        protected virtual void OnDistanceToPlayerBecameTooGreat()
        {
            CancelInteraction();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.DespawnShip();
        }

        private void DespawnShip()
        {
            // Nothing happens unless both stats and refs exist, meaning the spawn got far enough
            // to read the stats.
            if (_spawnedNPCStats == null || SpawnedNPCRefs == null)
                return;

            Destroy(SpawnedNPCRefs.gameObject);
            OnSpawnedNPCRefsGameObjectDestroyed.Invoke();

            // Only a living NPC resets the spawn flag and drops its marker spot, so a respawn is
            // possible; a dead one keeps both.
            if (_spawnedNPCStats.IsAlive.Value)
            {
                _isNPCSpawned = false;
                
                WorldObjectMarker.MarkersSpotsSpawner.DestroyMarkerSpot(WorldObjectMarker);
            }

            _spawnedMarkerSpot = null;
        }

        /// <summary>
        /// Ends an active interaction and returns true so overrides know to run their own cancel
        /// steps. Returns false when no interaction is running or the marker is passed.
        /// </summary>
        protected virtual bool CancelInteraction()
        {
            if (!InteractionStarted || WorldObjectMarker.MarkerData.IsPassed.Value)
                return false;
            
            InteractionStarted = false;

            return true;
        }

        protected virtual void OnCancelInteractionSpecificActions() { }
    }
}
