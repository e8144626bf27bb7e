/*
 * Moves a ship marker on its own until its world object spawns, then makes the marker follow that
 * object. Init subscribes to the marker's IsPassed and WorldObject streams and starts tween
 * movement: toward the player ship when one is given, otherwise along the path. When a world
 * object appears, tweens are killed and the trigger zone is told to hunt or is given the path.
 * From then on, Update copies the spawned NPC's pose onto the marker, until the zone's destroyed
 * event switches back to tweens. Tweens use UpdateType.Manual, so they advance only when
 * DOTween.ManualUpdate is called.
 */
namespace World
{
    using System.Collections.Generic;
    using DG.Tweening;
    using global::Ship;
    using UniRx;
    using UnityEngine;

    public class ShipMarkerPathMover : MonoBehaviour
    {
        /// <summary>
        /// Compared with the trigger zone's DistanceToPlayerShip each frame; at 11000 or more, both
        /// the zone and the marker GameObjects are destroyed.
        /// </summary>
        public const float DESTROY_DISTANCE = 11000f;

        /// <summary>
        /// A default that Init overwrites. With SetSpeedBased it means units per second, so a
        /// waypoint 300 units away at 15 takes 20 seconds of manual updates.
        /// </summary>
        private float _movementSpeedWhenShipIsInactive = 15f;
        private readonly bool _destroyWhenIsFarFromPlayer = true;

        /// <summary>
        /// The caller's own list, not a copy: reached points are removed from its front, and the
        /// same list is handed to the spawned NPC.
        /// </summary>
        private List<Vector3> _path;
        private Transform _playerShipTransform;

        private WorldObjectMarker _marker;
        private Transform _markerTransform;

        private Vector3 _currentWaypoint;

        private NPCShipTriggerZone _npcShipTriggerZone;

        private bool _followWorldObjectPosition;

        public void Init(WorldObjectMarker marker, List<Vector3> path, float movementSpeedWhenShipIsInactive,
            Transform playerShipTransform)
        {
            _path = path;
            _movementSpeedWhenShipIsInactive = movementSpeedWhenShipIsInactive;
            _playerShipTransform = playerShipTransform;

            _marker = marker;
            _markerTransform = _marker.transform;

            SubscribeScriptDestructionToMarkerInteractedState();
            SubscribeChangeMovementToWorldObjectSpawn();

            SetMovementTypeToDoLocalMove();
        }

        private void SubscribeChangeMovementToWorldObjectSpawn()
        {
            _marker.WorldObject
                .Subscribe(ChangeMovementWhenWorldObjectIsSpawned)
                .AddTo(this);
        }

        private void SubscribeScriptDestructionToMarkerInteractedState()
        {
            // Once the marker is passed, only this component is removed; the marker stays.
            _marker.MarkerData.IsPassed
                .Subscribe(x =>
                {
                    if (x)
                    {
                        Destroy(this);
                    }
                })
                .AddTo(this);
        }

        /// <summary>
        /// Detaches from the zone's destroyed event so that event no longer calls this mover.
        /// </summary>
        private void OnDisable()
        {
            if (_npcShipTriggerZone)
            {
                _npcShipTriggerZone.OnSpawnedNPCRefsGameObjectDestroyed -= SetMovementTypeToDoLocalMove;
            }
        }

        private void Update()
        {
            CheckForSelfDestructionOnLargeDistanceFromPlayer();
            FollowWorldObjectPosition();
        }

        private void CheckForSelfDestructionOnLargeDistanceFromPlayer()
        {
            if (_npcShipTriggerZone != null && _destroyWhenIsFarFromPlayer &&
                _npcShipTriggerZone.DistanceToPlayerShip >= DESTROY_DISTANCE)
            {
                Destroy(_npcShipTriggerZone.gameObject);
                Destroy(_marker.gameObject);
            }
        }

        /// <summary>
        /// Runs only while a spawned NPC exists: the marker copies its position and rotation, and
        /// the trigger zone follows only while no interaction has started.
        /// </summary>
        private void FollowWorldObjectPosition()
        {
            if (!_followWorldObjectPosition)
            {
                return;
            }

            if (NPCRefsNotSpawned())
            {
                return;
            }

            SyncWorldObjectMarkerPositionToSpanwnedNPC();

            if (!NPCRefsInBattle())
            {
                SyncTriggerZonePositionToSpawnedNPC();
            }
        }

        private void SyncWorldObjectMarkerPositionToSpanwnedNPC()
        {
            _markerTransform.position = _npcShipTriggerZone.SpawnedNPCRefs.EntityTransform.position;
            _markerTransform.rotation = _npcShipTriggerZone.SpawnedNPCRefs.EntityTransform.rotation;
        }

        private void SyncTriggerZonePositionToSpawnedNPC()
        {
            if (_npcShipTriggerZone == null || _npcShipTriggerZone.SpawnedNPCRefs == null ||
                _npcShipTriggerZone.SpawnedNPCRefs.EntityTransform == null)
            {
                return;
            }

            _npcShipTriggerZone.cachedTransform.position =
                _npcShipTriggerZone.SpawnedNPCRefs.EntityTransform.position;
        }

        private bool NPCRefsInBattle()
        {
            return _npcShipTriggerZone.InteractionStarted;
        }

        private bool NPCRefsNotSpawned()
        {
            return _npcShipTriggerZone.SpawnedNPCRefs == null ||
                   _npcShipTriggerZone.SpawnedNPCRefs.EntityTransform == null;
        }

        /// <summary>
        /// Null values are ignored; the switch back to tweens comes only through
        /// OnSpawnedNPCRefsGameObjectDestroyed.
        /// </summary>
        private void ChangeMovementWhenWorldObjectIsSpawned(WorldObject worldObject)
        {
            if (worldObject != null)
            {
                _markerTransform.DOKill();

                SubscribeSetMovementTypeToDoLocalMoveToSpawnedNPCRefs(worldObject);

                SetWorldObjectPositionFollowing(true);

                if (_playerShipTransform != null)
                {
                    SetPlayerShipAsHuntTargetForWorldObject();
                }
                else
                {
                    SetPathForSpawnedWorldObject();
                }
            }
        }

        private void SubscribeSetMovementTypeToDoLocalMoveToSpawnedNPCRefs(WorldObject worldObject)
        {
            _npcShipTriggerZone = worldObject as NPCShipTriggerZone;
            _npcShipTriggerZone.OnSpawnedNPCRefsGameObjectDestroyed += SetMovementTypeToDoLocalMove;
        }

        /// <summary>
        /// Turns following off and restarts tweens from the marker's current pose.
        /// </summary>
        private void SetMovementTypeToDoLocalMove()
        {
            SetWorldObjectPositionFollowing(false);

            if (_playerShipTransform != null)
            {
                HuntPlayerShip();
            }
            else
            {
                FollowPathSegment();
            }
        }

        /// <summary>
        /// Each leg targets the player's position at the moment it starts and restarts itself on
        /// completion, so the target is refreshed once per leg.
        /// </summary>
        private void HuntPlayerShip()
        {
            if (_playerShipTransform)
            {
                _markerTransform.DOMove(_playerShipTransform.position, _movementSpeedWhenShipIsInactive)
                    .SetUpdate(UpdateType.Manual)
                    .SetSpeedBased().OnComplete(HuntPlayerShip);
            }
        }

        /// <summary>
        /// Consumes waypoints front first; an empty list destroys the whole GameObject.
        /// </summary>
        private void FollowPathSegment()
        {
            if (PathEnded())
            {
                OnDestinationReached();
            }
            else
            {
                DoLocalMovementToCurrentPathPointWithDoTween();
            }
        }

        private void DoLocalMovementToCurrentPathPointWithDoTween()
        {
            _currentWaypoint = GetNextPathPoint();

            // DOLocalMove reads waypoints in the parent's local space, unlike the world-space
            // DOMove used for hunting.
            _markerTransform.DOLocalMove(_currentWaypoint, _movementSpeedWhenShipIsInactive)
                .SetUpdate(UpdateType.Manual)
                .SetSpeedBased().OnComplete(OnPathSegmentReached);
        }

        private void SetWorldObjectPositionFollowing(bool value)
        {
            _followWorldObjectPosition = value;
        }

        private void SetPlayerShipAsHuntTargetForWorldObject()
        {
            _npcShipTriggerZone.HuntPlayerShip();
        }

        private void SetPathForSpawnedWorldObject()
        {
            //Pass path to spawned NPC
            _npcShipTriggerZone.SetPathToFollow(_path);
        }

        private void OnPathSegmentReached()
        {
            _path.RemoveAt(0);
            FollowPathSegment();
        }

        private Vector3 GetNextPathPoint()
        {
            return _path[0];
        }

        private bool PathEnded()
        {
            return _path.Count == 0;
        }

        private void OnDestinationReached()
        {
            Destroy(gameObject);
        }
    }
}
