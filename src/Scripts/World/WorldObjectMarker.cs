/*
 * Stands in the scene for one saved world object and spawns or destroys the real object as its
 * state changes. SetMarkerData must come first, since spawning reads the params and passed flag it
 * stores; the other setters wire in the grid generator, loader, distance checker and spot spawner.
 * SetState spawns the object from its scene reference under the marker's parent and copies the
 * marker's rotation. It then links the object back through Init and, for islands with saved grid
 * data, builds and attaches a pathfinding grid. Deactivation destroys the object and removes that
 * grid. Explored and passed flags are written into the shared MarkerData.
 */
using System.Collections;
using Pathfinding;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = System.Object;

namespace World
{
    public class WorldObjectMarker : MonoBehaviour
    {
        /// <summary>
        /// Reactive, so listeners learn when a spawned object is assigned.
        /// </summary>
        public ReactiveProperty<WorldObject> WorldObject { get; private set; } = new ReactiveProperty<WorldObject>();
        private WorldObjectParams _worldObjectParams;
        public WorldObjectParams WorldObjectParams => _worldObjectParams;
        private GridsGenerator _gridsGenerator;
        private GridGraph _grid;
        public MarkerData MarkerData { get; private set; }
        private ObjectsLoaderAroundPlayer _objectsLoaderAroundPlayer;
        
        public void SetMarkerData(MarkerData markerData)
        {
            MarkerData = markerData;
            _worldObjectParams = MarkerData.WorldObjectParams;
            
            // Copies of MarkerData fields, taken once when the data is set.
            Name = markerData.Name;
            WorldPos = markerData.WorldPos;
            POIInteractZoneLocalPos = markerData.PoiInteractZoneLocalPos;
            RelativeToID = markerData.RelativeToID;
        }

        public string Name { get; private set; }
        public Vector3 WorldPos { get; private set; }
        public Vector3 POIInteractZoneLocalPos { get; private set; }
        public short RelativeToID { get; private set; }

        public void SetGridGenerator(GridsGenerator gridsGenerator)
        {
            _gridsGenerator = gridsGenerator;
        }

        public MarkersSpotsDistanceChecker DistanceCheckerChecker { get; protected set; }
        public MarkersSpotsSpawner MarkersSpotsSpawner { get; private set; }
        
        
        public MarkerState MarkerState { get; private set; }

        /// <summary>
        /// Set from outside and passed to an NPC trigger zone right after it spawns.
        /// </summary>
        public float LastDistanceToPlayer { get; set; }

        /// <summary>
        /// Unregisters only if SetActualizer supplied a loader.
        /// </summary>
        protected void OnDestroy()
        {
            if (_objectsLoaderAroundPlayer)
            {
                _objectsLoaderAroundPlayer.RemoveMarker(this);
            }
        }

        public IEnumerator SetState(MarkerState state)
        {
            // Activation spawns only when the marker is not already active. Ships and lootboxes
            // whose passed flag is set leave through yield break before MarkerState is assigned,
            // so their state stays as it was.
            if (state == MarkerState.Activated)
            {
                if(MarkerState != MarkerState.Activated)
                {
                    if (WorldObjectIDUtils.IsShip(_worldObjectParams.WorldObjectID) ||
                        WorldObjectIDUtils.IsLOOTBOX(_worldObjectParams.WorldObjectID))
                    {
                        if (MarkerData.IsPassed.Value)
                            yield break;
                    }
                    
                    yield return SpawnCoroutine();

                    if (WorldObject.Value is NPCTriggerZone npcTriggerZone)
                    {
                        yield return StartCoroutine(npcTriggerZone.UpdateDistanceToPlayerShip(LastDistanceToPlayer));
                    }
                }
            }
            
            // Deactivation destroys the spawned object only on a real state change.
            if (state == MarkerState.Deactivated)
            {
                if (MarkerState != MarkerState.Deactivated)
                {
                    DestroyWorldObject();
                }
            }

            // Any state that reaches this line is recorded, including states other than the two
            // handled above.
            MarkerState = state;
        }

        public void DestroyWorldObject()
        {
            // Unity's null check also catches an object that was already destroyed, and the grid
            // is only removed alongside a live object.
            if (WorldObject.Value && WorldObject.Value.gameObject)
            {
                Destroy(WorldObject.Value.gameObject);

                if (_grid != null)
                {
                    _gridsGenerator.RemoveGrid(_grid);
                }
            }
        }

        private IEnumerator SpawnCoroutine()
        {
            Scene gameScene = SceneManager.GetSceneByName(AlvaNex.SceneSpawner.GameSceneName);
            // Spawns into the game scene at the marker's position. The delegate stores the object
            // in the ReactiveProperty, and the lines after rely on it having run once the yield
            // returns. Subscribers therefore see the object before its rotation, name and Init are
            // applied.
            yield return AlvaNex.SceneSpawner.RegisterSpawnCoroutine<World.WorldObject>(gameScene, transform.parent, transform.position, _worldObjectParams.SceneReference,
                delegate(World.WorldObject worldObject) { WorldObject.Value = worldObject; });
            WorldObject.Value.transform.rotation = transform.rotation;
            WorldObject.Value.name = $"Object_{_worldObjectParams.WorldObjectID.ConvertToString(true)}";
            WorldObject.Value.Init(this);
            
            if (WorldObject.Value is Island island)
            {
                // Needs SetGridGenerator to have been called first. The grid is kept so
                // DestroyWorldObject can remove it later.
                if (island.SavedGridData)
                {
                    _grid = _gridsGenerator.GenerateGridFromSavedFile(island.SavedGridData, WorldObject.Value.transform.position);
                    island.AddGridGraph(_grid);
                }
            }
        }
        public void SetActualizer(ObjectsLoaderAroundPlayer objectsLoaderAroundPlayer)
        {
            _objectsLoaderAroundPlayer = objectsLoaderAroundPlayer;
        }
        public void SetDistanceChecker(MarkersSpotsDistanceChecker distanceCheckerChecker)
        {
            DistanceCheckerChecker = distanceCheckerChecker;
        }
        public void SetMarkersSpotsSpawner(MarkersSpotsSpawner markersSpotsSpawner)
        {
            MarkersSpotsSpawner = markersSpotsSpawner;
        }

        public void SetExploredState(bool v)
        {
            MarkerData.IsExplored.Value = v;
        }

        /// <summary>
        /// Setting passed drops the marker's spot from the distance checker, which must already be
        /// set, and turns off an island's interact zone if the object is spawned. Clearing the flag
        /// does neither.
        /// </summary>
        public void SetPassedState(bool v)
        {
            MarkerData.IsPassed.Value = v;
            if (MarkerData.IsPassed.Value)
            {
                DistanceCheckerChecker.RemoveMarkerSpot(this);
            }
            
            if(MarkerData.IsPassed.Value && WorldObject.Value)
                if (WorldObject.Value is Island island)
                {
                    island.DisableInteractZone();
                }
        }
    }
    
    
}
