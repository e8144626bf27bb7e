/*
 * Activates and deactivates world-object markers by their distance to the player ship, on a timer.
 * InitRegionMarkers splits markers into root markers and children keyed by the index of their
 * root. About every _checkDistanceFreq seconds of game time, Update starts a coroutine that walks
 * the root markers. For each one it records the distance and forwards distances to NPC trigger
 * zones. It then switches the root and all its children to Activated or Deactivated when the root
 * crosses its category threshold. Only one pass runs at a time, because _checkDistanceCoroutine
 * blocks new ones until it is cleared. Init must set the target before the first pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quests;

namespace World
{
    public class ObjectsLoaderAroundPlayer : MonoBehaviourCached
    {
        [SerializeField] private float _checkDistanceFreq = 1;
        [SerializeField] private float _distanceToChangeIslandsState = 25000;
        /// <summary>
        /// Threshold for anything that is neither an island nor a loot box; unlike the others, it
        /// isn't exposed in the inspector.
        /// </summary>
        private float _distanceToChangeShipsState = 16000;
        [SerializeField] private float _distanceToChangeLootBoxesState = 10000;

        private float _checkDistanceTimer;
        /// <summary>
        /// Maps each root marker to its ushort index; child markers refer to that index through
        /// RelativeToID, and _relativeMarkers is keyed by it.
        /// </summary>
        private Dictionary<WorldObjectMarker, ushort> _rootMarkersSelfIndexes = new Dictionary<WorldObjectMarker, ushort>();
        private List<WorldObjectMarker> _rootMarkers = new List<WorldObjectMarker>();
        private Dictionary<ushort, List<WorldObjectMarker>> _relativeMarkers = new Dictionary<ushort, List<WorldObjectMarker>>();
        private Transform _target;
        private bool _hasMarkers;
        private Coroutine _checkDistanceCoroutine;
        private ushort _nextRootIndex;

        public void Init(Transform playerShipRoot)
        {
            _target = playerShipRoot;
        }

        public void InitRegionMarkers(WorldObjectMarker[] inputmarkers)
        {
            Clear();
            for (int i = 0; i < inputmarkers.Length; i++)
            {
                // RelativeToID -1 marks a root marker. For inputs [A(-1), B(-1), C(0)], A gets
                // index 0 and B index 1, and C is stored under key 0, so it follows A.
                if (inputmarkers[i].RelativeToID == -1)
                {
                    _rootMarkers.Add(inputmarkers[i]);
                    _rootMarkersSelfIndexes.Add(inputmarkers[i], (ushort)(_rootMarkers.Count - 1));
                }
                else
                {
                    if (!_relativeMarkers.ContainsKey((ushort)inputmarkers[i].RelativeToID))
                    {
                        _relativeMarkers.Add((ushort)inputmarkers[i].RelativeToID, new List<WorldObjectMarker>());
                    }
                    _relativeMarkers[(ushort)inputmarkers[i].RelativeToID].Add(inputmarkers[i]);
                }
            }

            _hasMarkers = _rootMarkers != null && _rootMarkers.Count > 0;
            // AddMarker continues numbering from here, so markers added later get indexes after
            // the region's own ones.
            _nextRootIndex = (ushort)_rootMarkers.Count;
        }

        private void Clear()
        {
            // Stopping a running pass first keeps it from reading lists that are about to be
            // emptied.
            if (_checkDistanceCoroutine != null)
            {
                StopCoroutine(_checkDistanceCoroutine);
                _checkDistanceCoroutine = null;
            }
            _rootMarkers.Clear();
            _relativeMarkers.Clear();
            _rootMarkersSelfIndexes.Clear();
        }

        public void AddMarker(WorldObjectMarker marker)
        {
            // A marker already in the list is ignored, and a marker that was removed and added
            // again keeps its first index, so its children still match.
            if (_rootMarkers.Contains(marker)) return;
            _rootMarkers.Add(marker);
            if (!_rootMarkersSelfIndexes.ContainsKey(marker))
            {
                _rootMarkersSelfIndexes.Add(marker, _nextRootIndex++);
            }
            _hasMarkers = true;
        }

        public void RemoveMarker(WorldObjectMarker marker)
        {
            // Only the list entry goes; the index entry and its children stay in the dictionaries.
            if (_rootMarkers.Contains(marker))
            {
                _rootMarkers.Remove(marker);
            }
        }

        private void Update()
        {
            if (!_hasMarkers) return;

            CheckDistanceUpdate();
        }

        public IEnumerator ForceCheckDistance()
        {
            // Setting the field makes the Update timer skip starting a second pass while this
            // forced one runs.
            _checkDistanceCoroutine = StartCoroutine(DoCheckDistance());
            yield return _checkDistanceCoroutine;
            _checkDistanceCoroutine = null;
        }

        IEnumerator DoCheckDistance()
        {
            for (int i = 0; i < _rootMarkers.Count; i++)
            {
                WorldObjectMarker marker = _rootMarkers[i];

                float currentDistance = Vector3.Distance(marker.transform.position, _target.position);
                float distance = GetCheckDistance(marker.WorldObjectParams.WorldObjectID);

                // The distance is stored on every pass, even when the state doesn't change.
                marker.LastDistanceToPlayer = currentDistance;

                if (marker.WorldObject.Value != null)
                {
                    if (marker.WorldObject.Value is NPCTriggerZone triggerZone)
                    {
                        yield return triggerZone.UpdateDistanceToPlayerShip(currentDistance);
                    }
                }
                
                // Throws if the marker has no index entry, so every root marker must have come
                // through InitRegionMarkers or AddMarker.
                ushort currentMarkerIndex = _rootMarkersSelfIndexes[marker];

                if (_relativeMarkers.ContainsKey(currentMarkerIndex))
                {
                    foreach (var childMarker in _relativeMarkers[_rootMarkersSelfIndexes[marker]])
                    {
                        if (childMarker.WorldObject.Value != null)
                        {
                            if (childMarker.WorldObject.Value is NPCTriggerZone triggerZone)
                            {
                                float childCurrentDistance =
                                    Vector3.Distance(childMarker.transform.position, _target.position);
                                yield return triggerZone.UpdateDistanceToPlayerShip(childCurrentDistance);
                            }
                        }
                    }
                }

                // Uses strict comparisons: with a 25000 island threshold, an island 24000 away
                // activates, one 26000 away deactivates, and one at exactly 25000 keeps its state.
                if (currentDistance < distance && marker.MarkerState != MarkerState.Activated)
                {
                    yield return SetMarkerState(marker, MarkerState.Activated);
                }
                else if (currentDistance > distance && marker.MarkerState != MarkerState.Deactivated)
                {
                    yield return SetMarkerState(marker, MarkerState.Deactivated);
                }
                else
                {
                    // Yielding here spreads the pass over frames, with at least one marker per
                    // frame.
                    yield return null;
                }
            }

            _checkDistanceCoroutine = null;
        }

        private IEnumerator SetMarkerState(WorldObjectMarker marker, MarkerState markerState)
        {
            yield return marker.SetState(markerState);

            // Children follow their root's state, each change awaited in turn after the root's
            // own.
            if (_relativeMarkers.TryGetValue(_rootMarkersSelfIndexes[marker], out var v))
            {
                foreach (var childMarker in v)
                {
                    yield return childMarker.SetState(markerState);
                }
            }
        }

        /// <summary>
        /// Islands use 25000 and loot boxes 10000 by default; everything else uses 16000.
        /// </summary>
        private float GetCheckDistance(WorldObjectID worldObjectID)
        {
            if (WorldObjectIDUtils.IsIsland(worldObjectID))
            {
                return _distanceToChangeIslandsState;
            }
            else if (WorldObjectIDUtils.IsLOOTBOX(worldObjectID))
            {
                return _distanceToChangeLootBoxesState;
            }
            else
            {
                return _distanceToChangeShipsState;
            }
        }

        void CheckDistanceUpdate()
        {
            _checkDistanceTimer -= GameTimeManager.Me.DeltaTime;

            // Uses game-time delta, so a paused or scaled clock slows the checks; a pass still
            // running delays the next one past the timer.
            if (_checkDistanceTimer <= 0 && _checkDistanceCoroutine == null)
            {
                _checkDistanceTimer = _checkDistanceFreq;
                _checkDistanceCoroutine = StartCoroutine(DoCheckDistance());
            }
        }
    }
}
