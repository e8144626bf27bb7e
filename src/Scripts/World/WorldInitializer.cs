/*
 * Unpacks saved world data into per-region marker lists. On each region change, it places the
 * player ship and rebuilds the region's loaders, spawners and map. Init must run first: it
 * resolves each saved object id to its params, picks a quest scenario from the object's
 * encounters, and files the resulting MarkerData both into AllMarkersData and into its region's
 * array. OnTravelFromToProcess then uses those arrays and WorldGridForDynamicSpawn to choose a
 * spawn position and yaw, hands them to RegionInitializer, and rebuilds the dependent systems from
 * its markers. FinishTravelProcess applies the prepared region as a separate, later step.
 */
using System.Collections;
using System.Collections.Generic;
using Quests;
using SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using WorldMap;
using Random = UnityEngine.Random;
using Pathfinding;

namespace World
{
    [RequireComponent(typeof(ObjectsLoaderAroundPlayer))]
    public class WorldInitializer : MonoBehaviour
    {
        /// <summary>
        /// Filled in Init with one array per region, each sized from that region's object count;
        /// OnTravelFromToProcess hands the destination's array to RegionInitializer.
        /// </summary>
        private Dictionary<ScenarioRegionID, MarkerData[]> _markersDataByRegion = new Dictionary<ScenarioRegionID, MarkerData[]>();
        private Dictionary<ScenarioRegionID, Vector2> _regionsSizes = new Dictionary<ScenarioRegionID, Vector2>();
        /// <summary>
        /// Ship position used only when no region was loaded before. Init replaces this initial
        /// value with the saved X and Z and keeps Y at 0.
        /// </summary>
        private Vector3 _playerPosInDestinationRegionOnLoad = new Vector3(-20000,0,-20000);
        [SerializeField] private Transform _root;
        public Transform WorldRoot => _root;
        
        private RegionInitializer _regionInitializer;
        private TravelSystem _travelSystem;
        private ObjectsLoaderAroundPlayer _objectsLoaderAroundPlayer;
        private MarkersSpotsSpawner _markersSpotsSpawner;
        private MarkersSpotsDistanceChecker _markersSpotsDistanceChecker;
        private CYNOVIA.FloatingOriginMC _floatingOriginMC;
        private WorldGridForDynamicSpawn _worldGridForDynamicSpawn;
        private GUIWorldMap _guiWorldMap;
        private Data.Resourcer _resourcer;

        private float playerShipRotationYOnLoad;

        /// <summary>
        /// Every MarkerData in saved order, so index i matches the (short)i id passed into that
        /// marker.
        /// </summary>
        public MarkerData[] AllMarkersData { get; private set; }

        public void Init(SaveSystem.World world, RegionInitializer regionInitializer, TravelSystem travelSystem, ObjectsLoaderAroundPlayer objectsLoaderAroundPlayer, MarkersSpotsSpawner markersSpotsSpawner, MarkersSpotsDistanceChecker markersSpotsDistanceChecker, CYNOVIA.FloatingOriginMC floatingOriginMC, WorldGridForDynamicSpawn worldGridForDynamicSpawn, GUIWorldMap guiWorldMap, Data.Resourcer resourcer)
        {
            _regionInitializer = regionInitializer;
            _travelSystem = travelSystem;
            _objectsLoaderAroundPlayer = objectsLoaderAroundPlayer;
            _markersSpotsSpawner = markersSpotsSpawner;
            _markersSpotsDistanceChecker = markersSpotsDistanceChecker;
            _floatingOriginMC = floatingOriginMC;
            _worldGridForDynamicSpawn = worldGridForDynamicSpawn;
            _guiWorldMap = guiWorldMap;
            _resourcer = resourcer;

            // Region ids and sizes are read from parallel save arrays with the same index, and a
            // repeated region id makes Dictionary.Add throw.
            for (int i = 0; i < world.WorldData.WorldRegionSizesX.Value.Length; i++)
            {
                _regionsSizes.Add((ScenarioRegionID)world.WorldData.WorldRegionIDs.Value[i], new Vector2(world.WorldData.WorldRegionSizesX.Value[i], world.WorldData.WorldRegionSizesZ.Value[i]));
            }
            
            for (int i = 0; i < world.WorldData.WorldRegionIDs.Value.Length; i++)
            {
                // Each array is allocated with the region's object count but left empty; the
                // marker loop below fills it slot by slot.
                MarkerData[] markerDatasArray = new MarkerData[world.WorldData.WorldRegionIDsSize.Value[i]];
                _markersDataByRegion.Add((ScenarioRegionID) world.WorldData.WorldRegionIDs.Value[i], markerDatasArray);
            }
            
            #region CreateRegionsMarkersData
            
            // Saved objects are stored flat and grouped by region in WorldRegionIDs order, and
            // this counter walks them. Example: sizes [3,2] put objects 0–2 in the first region
            // and 3–4 in the second. The switch only happens after a slot is filled, so each
            // region needs at least one object and the sizes must add up to WorldObjectsCount.
            int currentRegionObjectsCounter = 0;
            int currentRegionIndex = 0;
            int currentRegionObjectsCount = world.WorldData.WorldRegionIDsSize.Value[currentRegionIndex];
            ScenarioRegionID currentRegion = (ScenarioRegionID) world.WorldData.WorldRegionIDs.Value[currentRegionIndex];

            AllMarkersData = new MarkerData[(int)world.WorldData.WorldObjectsCount.Value];

            for (int i = 0; i < world.WorldData.WorldObjectsCount.Value; i++)
            {
                WorldObjectID worldObjectID = (WorldObjectID)world.WorldData.WorldObjectsIDs.Value[i];
                WorldObjectParams worldObjectParams = null;
                // The island, ship, POI and lootbox id ranges don't overlap, so only one list is
                // searched. The exception is forts, which sit inside the POI range; the else-if
                // makes them use Forts instead of POIS. An id that matches no range or no entry
                // leaves worldObjectParams null, and the prefab access below then throws.
                if (WorldObjectIDUtils.IsIsland(worldObjectID))
                {
                    worldObjectParams = _resourcer.WorldObjectsData.Islands.Find(x=> x.WorldObjectID == worldObjectID);
                }

                if (WorldObjectIDUtils.IsShip(worldObjectID))
                {
                    worldObjectParams = _resourcer.WorldObjectsData.Ships.Find(x=> x.WorldObjectID == worldObjectID);
                }
                
                if (WorldObjectIDUtils.IsPOI_ISLAND_FORT(worldObjectID))
                {
                    worldObjectParams = _resourcer.WorldObjectsData.Forts.Find(x=> x.WorldObjectID == worldObjectID);
                }
                else if(WorldObjectIDUtils.IsPOI(worldObjectID))
                {
                    worldObjectParams = _resourcer.WorldObjectsData.POIS.Find(x=> x.WorldObjectID == worldObjectID);
                }

                if (WorldObjectIDUtils.IsLOOTBOX(worldObjectID))
                {
                    worldObjectParams = _resourcer.WorldObjectsData.Lootboxes.Find(x=> x.WorldObjectID == worldObjectID);
                }

                Vector3 pos = new Vector3(world.WorldData.WorldObjectsPositionsX.Value[i], world.WorldData.WorldObjectsPositionsY.Value[i], world.WorldData.WorldObjectsPositionsZ.Value[i]);
                Quaternion rot = Quaternion.Euler(world.WorldData.WorldObjectsEulersX.Value[i], world.WorldData.WorldObjectsEulersY.Value[i], world.WorldData.WorldObjectsEulersZ.Value[i]);
                // POI interact zone local position, read at the same index i as the other
                // per-object arrays.
                Vector3 pzil = new Vector3(world.WorldData.POIInteractZoneLocalPositionsX.Value[i], world.WorldData.POIInteractZoneLocalPositionsY.Value[i], world.WorldData.POIInteractZoneLocalPositionsZ.Value[i]);
                short relativeToID = world.WorldData.WorldObjectsRelativesToIDs.Value[i];
                
                QuestScenarioID questScenarioID = QuestScenarioID.None;

                // Only prefabs that are WorldObjectWithEncounterData with an assigned encounters
                // asset are scanned; the second condition uses Unity's object-to-bool test.
                WorldObjectWithEncounterData worldObjectWithEncounterData = worldObjectParams.WorldObjectPrefab as WorldObjectWithEncounterData;
                if (worldObjectWithEncounterData != null && worldObjectWithEncounterData.EncountersData)
                {
                    Encounters.WorldObjectEncountersData worldObjectEncountersData = worldObjectWithEncounterData.EncountersData;

                    // Scans points, then chains, then encounters, and stops at the first encounter
                    // whose params carry a scenario other than None. The check after each inner
                    // loop carries that stop out through all three levels.
                    for (int p = 0; p < worldObjectEncountersData.EncounterIslandPoints.Length; p++)
                    {
                        for (int c = 0; c < worldObjectEncountersData.EncounterIslandPoints[p].EncounterChains.Length; c++)
                        {
                            for (int e = 0; e < worldObjectEncountersData.EncounterIslandPoints[p].EncounterChains[c].Encounters.Length; e++)
                            {
                                Encounters.EncounterID encounterID = worldObjectEncountersData.EncounterIslandPoints[p].EncounterChains[c].Encounters[e].EncounterID;
                                Encounters.EncounterParams encounterParams = _resourcer.EncountersData.Encounters.Find(item => item.EncounterID == encounterID);
                                // An encounter missing from the resourcer is logged and skipped,
                                // so the scan goes on with the next one.
                                if (encounterParams == null)
                                {
                                    Debug.LogError($"Can't find encounters params {encounterID}");
                                    continue;
                                }
                                questScenarioID = encounterParams.QuestScenarioID;
                                if (questScenarioID != QuestScenarioID.None)
                                    break;
                            }

                            if (questScenarioID != QuestScenarioID.None)
                                break;
                        }

                        if (questScenarioID != QuestScenarioID.None)
                            break;
                    }
                }

                // Flagship_0 gets the destroy-flagman scenario only when its encounters gave none.
                if (worldObjectParams.WorldObjectID == WorldObjectID.Flagship_0 && questScenarioID == QuestScenarioID.None)
                    questScenarioID = QuestScenarioID.S_PI_DestroyFlagman;

                // The object index i is narrowed to short as the marker's id, and the saved
                // explored and passed flags are converted to bool.
                MarkerData markerData = new MarkerData(worldObjectParams, pos, rot, pzil, questScenarioID, _root, (short)i, relativeToID, world.WorldData.WorldObjectsExploredStates.Value[i].ToBool(), world.WorldData.WorldObjectsPassedStates.Value[i].ToBool());

                _markersDataByRegion[currentRegion][currentRegionObjectsCounter]  = markerData;

                currentRegionObjectsCounter++;
                // Once the current region's slots are full, the counter moves to the next region.
                // After the last region the index runs past the end, and the bounds check leaves
                // the old values in place.
                if (currentRegionObjectsCounter == currentRegionObjectsCount)
                {
                    currentRegionObjectsCounter = 0;
                    currentRegionIndex++;
                    if (currentRegionIndex < world.WorldData.WorldRegionIDsSize.Value.Length)
                    {
                        currentRegionObjectsCount = world.WorldData.WorldRegionIDsSize.Value[currentRegionIndex];
                        currentRegion = (ScenarioRegionID) world.WorldData.WorldRegionIDs.Value[currentRegionIndex];
                    }
                }

                AllMarkersData[i] = markerData;
            }
            #endregion

            _playerPosInDestinationRegionOnLoad = new Vector3(world.WorldData.PlayerShipPositionX.Value, 0, world.WorldData.PlayerShipPositionZ.Value);
            playerShipRotationYOnLoad = world.WorldData.PlayerShipRotationY.Value;
        }

        /// <summary>
        /// Coroutine that prepares the destination region; it ends only after the loader's forced
        /// distance check has finished.
        /// </summary>
        public IEnumerator OnTravelFromToProcess(ScenarioRegionID from, ScenarioRegionID to)
        {
            Vector3 position = Vector3.zero;
            float rotationY = 0f;
            
            //if nothing loaded
            if (from == ScenarioRegionID.None)
            {
                // First load restores the saved ship position and yaw instead of computing them.
                position =_playerPosInDestinationRegionOnLoad;
                rotationY = playerShipRotationYOnLoad;
            }
            else
            {
                ScenarioRegionWrapper prevRegion = _travelSystem.RegionsData.Find(t => t.ScenarioRegionID == from);
                ScenarioRegionWrapper dstRegion = _travelSystem.RegionsData.Find(t => t.ScenarioRegionID == to);
                
                // The direction runs between the two regions' map-canvas positions and is
                // normalized; canvas y is used as world z below. Example: previous (0.2,0.5) and
                // destination (0.6,0.5) give (1,0).
                Vector2 travelDirection =  new Vector2(dstRegion.CanvasPositionRelative.x - prevRegion.CanvasPositionRelative.x, dstRegion.CanvasPositionRelative.y - prevRegion.CanvasPositionRelative.y).normalized;
                
                // Minimum 0 and maximum 1000 only matter when the edge cell facing the previous
                // region is occupied and the grid falls back to its neighbour search.
                position = _worldGridForDynamicSpawn.GetPlayerSpawnPositionInRegion(to, travelDirection, 0, 1000);
                // Yaw faces the travel direction: (1,0) becomes look vector (1,0,0), yaw 90°, and
                // (0,1) becomes (0,0,1), yaw 0°.
                rotationY = Quaternion.LookRotation(new Vector3(travelDirection.x, 0f, travelDirection.y)).eulerAngles.y;
            }

            // RegionInitializer runs first because the calls below read its MarkersInCurrentRegion
            // and Islands.
            _regionInitializer.InitRegion(_markersDataByRegion[to], _regionsSizes[to], position, rotationY);
            
            // The distance checker is cleared before the new region's markers and spots are
            // registered, and the map is built afterwards from the checker's MarkerSpotsInRegion.
            _markersSpotsDistanceChecker.Clear();
            _objectsLoaderAroundPlayer.InitRegionMarkers(_regionInitializer.MarkersInCurrentRegion);
            _markersSpotsSpawner.InitRegionMarkersSpots(_regionInitializer.MarkersInCurrentRegion);
            
            _guiWorldMap.InitRegionMap(_regionsSizes[to], _regionInitializer.Islands, _markersSpotsDistanceChecker.MarkerSpotsInRegion);
            
            // Yields until the loader's ForceCheckDistance coroutine has finished.
            yield return StartCoroutine(_objectsLoaderAroundPlayer.ForceCheckDistance());
        }

        /// <summary>
        /// Kept apart from the coroutine, so applying the prepared region is its own call made
        /// after preparation.
        /// </summary>
        public void FinishTravelProcess()
        {
            _regionInitializer.ApplyRegion();
        }
    }
}
