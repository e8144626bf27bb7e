/*
 * Creates marker spots for a region's world objects and registers each one with the distance
 * checker passed to Init. Init must run first, because it builds the "MarkerSpots" parent object
 * and stores the checker. Static spots come from each marker prefab's interact zone. Dynamic spots
 * come from a given prefab and follow a transform. Removal is handed to the checker, keyed by the
 * owning marker.
 */
using UnityEngine;

namespace World
{
    public class MarkersSpotsSpawner : MonoBehaviour
    {
        private Transform _markersSpotsRoot;
        private MarkersSpotsDistanceChecker _distanceCheckerChecker;

        public void Init(MarkersSpotsDistanceChecker distanceCheckerChecker)
        {
            _distanceCheckerChecker = distanceCheckerChecker;
            
            _markersSpotsRoot = new GameObject
            {
                name = "MarkerSpots"
            }.transform;
            _markersSpotsRoot.SetParent(transform);
        }

        public void InitRegionMarkersSpots(WorldObjectMarker[] markers)
        {
            for (int i = 0; i < markers.Length; i++)
            {
                // Passed markers are skipped entirely, so they don't even get a reference to this
                // spawner.
                if(markers[i].MarkerData.IsPassed.Value)
                    continue;
                
                markers[i].SetMarkersSpotsSpawner(this);

                // Reads the prefab's data, not a live instance; markers whose prefab has no
                // encounter data or no interact zone get no spot.
                var worldObject = markers[i].WorldObjectParams.WorldObjectPrefab as WorldObjectWithEncounterData;
                if (worldObject == null)
                    continue;

                if(worldObject.InteractZone == null)
                    continue;

                MarkerSpot spawnedMarkerSpot = worldObject.InteractZone.SpawnMarkerSpot(
                    markers[i].transform,
                    _markersSpotsRoot,
                    markers[i].POIInteractZoneLocalPos);

                if(spawnedMarkerSpot == null)
                    continue;

                spawnedMarkerSpot.name = $"{worldObject.name}_DisembarkSpot";

                // The marker's current explored state is forwarded, so already-explored markers
                // register as explored.
                _distanceCheckerChecker.AddMarkerSpot(markers[i], spawnedMarkerSpot, markers[i].MarkerData.IsExplored.Value);
            }
        }

        public MarkerSpot SpawnDynamicMarkerSpot(WorldObjectMarker owner, MarkerSpot prefab, Transform followTransform)
        {
            MarkerSpot resultMarkerSpot = Instantiate(prefab, _markersSpotsRoot);
            // The follower keeps the spot on followTransform every frame; a dynamic spot is always
            // registered as explored.
            resultMarkerSpot.gameObject.AddComponent<MarkerSpotFollower>().Init(followTransform);
            _distanceCheckerChecker.AddMarkerSpot(owner, resultMarkerSpot, true);
            return resultMarkerSpot;
        }

        public void DestroyMarkerSpot(WorldObjectMarker owner)
        {
            // Only the checker is told, keyed by owner; this method itself destroys no object.
            _distanceCheckerChecker.RemoveMarkerSpot(owner);
        }
        
    }
}
