/*
 * Builds the starting save state (WorldData) for a new game from a scenario's map preset.
 * CreateMapFromPreset works through the regions one at a time. For each region it fills four cell
 * grids, coarsest first, with preset objects, puts scenario objects and random POIs into free
 * island slots, then picks encounter points, chains and start states for objects that carry
 * encounter data. ScenarioMapPresetToWorldData calls it once and flattens its concatenated
 * per-region output into index-aligned arrays on WorldData, plus per-region counts that mark how
 * long each region's run in those arrays is. SpreadOnGrid writes into grid and availability
 * dictionaries shared across the grid levels, so the order in which levels are filled decides
 * which finer cells an island blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using AlvaNex;
using Misc;
using SaveSystem;
using WorldMap;
using UnityEngine;
using Scenario;
using static SaveSystem.SaveSystemHelpers;

namespace World
{
    /// <summary>
    /// Has no fields; every method works only on its arguments and locals, so one instance can
    /// build any number of worlds.
    /// </summary>
    public class WorldCreator
    {
        /// <summary>
        /// Converts a scenario into WorldData in this order: start time, region ID list, empty fog
        /// lists, player ship pose, then the object arrays, blocked tiny cells, encounter state
        /// tables and region sizes taken from CreateMapFromPreset. Every per-region array indexes
        /// regions in ScenarioRegions order, and region 0 is the start region.
        /// </summary>
        public WorldData ScenarioMapPresetToWorldData(GameScenario scenario, WorldObjectsData worldObjectsData, Encounters.EncountersData encountersData)
        {
            var result = new WorldData();
            GameTime startGameTime = scenario.ScenarioMapPreset.StartGameTime;
            // Each time field is narrowed to a byte, so only values from 0 to 255 survive the
            // unchecked cast; anything larger wraps.
            result.GameTimeDays.Value = (byte)startGameTime.Day;

            result.GameTimeHours.Value = (byte)startGameTime.Hour;
            result.GameTimeMinutes.Value = (byte)startGameTime.Minutes;
            // The first scenario region is the start region; an empty ScenarioRegions list throws
            // here.
            var startRegion = scenario.ScenarioMapPreset.ScenarioRegions[0];
            result.CurrentRegionID.Value = (int)startRegion.ScenarioRegionID;

            // Index i in WorldRegionIDs is the same region index that WorldRegionIDsSize, the fog
            // arrays and the region size arrays use below.
            result.WorldRegionIDs.Value = new int[scenario.ScenarioMapPreset.ScenarioRegions.Count];
            for (int i = 0; i < result.WorldRegionIDs.Value.Length; i++)
            {
                result.WorldRegionIDs.Value[i] = (int)scenario.ScenarioMapPreset.ScenarioRegions[i].ScenarioRegionID;
            }

            // One empty list per region in both the X and the Y array, so a new world starts with
            // no fog revealed in any region.
            result.FogRevealedPositionsX.Value = new List<int>[scenario.ScenarioMapPreset.ScenarioRegions.Count];
            result.FogRevealedPositionsY.Value = new List<int>[scenario.ScenarioMapPreset.ScenarioRegions.Count];
            for (int r = 0; r < result.FogRevealedPositionsX.Value.Length; r++)
            {
                result.FogRevealedPositionsX.Value[r] = new List<int>();
            }

            for (int r = 0; r < result.FogRevealedPositionsY.Value.Length; r++)
            {
                result.FogRevealedPositionsY.Value[r] = new List<int>();
            }

            // The ship starts at tiny-grid column 0 and the middle y index of the start region, by
            // integer division; for example 25 tiny rows give row 12.
            Vector3 worldPositionHolder = startRegion.RegionPreset.GetCellCenterPosition(0, startRegion.RegionPreset.GridNetByGridSizeID(MapGridSizeID.Tiny).CellsCounts.y / 2,
                MapGridSizeID.Tiny);
            result.PlayerShipPositionX.Value = worldPositionHolder.x;
            result.PlayerShipPositionZ.Value = worldPositionHolder.z;
            // Yaw that points the ship at the world origin. For example, a ship at (-100, 0, 0)
            // gets direction (1, 0, 0), which LookRotation turns into a y euler of 90 degrees.
            float rotationHolder = Quaternion.LookRotation((Vector3.zero - worldPositionHolder).normalized).eulerAngles.y;
            result.PlayerShipRotationY.Value = rotationHolder;

            //INIT THE MAIN MAP
            var (created, countPerRegion, notOccupiedMapCells, countNotOccupiedMapCellsPerRegion, currentMapGridSizePerRegion) = CreateMapFromPreset(scenario, worldObjectsData, encountersData);


            // created holds the objects of all regions back to back, in region order. The count is
            // stored as a ushort, so the arrays below match created only while it has fewer than
            // 65536 entries.
            result.WorldObjectsCount.Value = (ushort)created.Count;
            // One count per region. For example, 5 objects in region 0 and 3 in region 1 give [5,
            // 3], so entries 0 to 4 belong to region 0 and entries 5 to 7 to region 1.
            result.WorldRegionIDsSize.Value = new int[countPerRegion.Length];
            for (int i = 0; i < countPerRegion.Length; i++)
            {
                result.WorldRegionIDsSize.Value[i] = countPerRegion[i];
            }

            // All of these arrays run parallel to created: slot i in each of them describes
            // created[i].
            result.WorldObjectsIDs.Value = new ushort[result.WorldObjectsCount.Value];
            result.WorldObjectsRelativesToIDs.Value = new short[result.WorldObjectsCount.Value];
            result.WorldObjectsExploredStates.Value = new BoolID[result.WorldObjectsCount.Value];
            result.WorldObjectsPassedStates.Value = new BoolID[result.WorldObjectsCount.Value];
            result.WorldObjectsPositionsX.Value = new float[result.WorldObjectsCount.Value];
            result.WorldObjectsPositionsY.Value = new float[result.WorldObjectsCount.Value];
            result.WorldObjectsPositionsZ.Value = new float[result.WorldObjectsCount.Value];
            result.WorldObjectsEulersX.Value = new float[result.WorldObjectsCount.Value];
            result.WorldObjectsEulersY.Value = new float[result.WorldObjectsCount.Value];
            result.WorldObjectsEulersZ.Value = new float[result.WorldObjectsCount.Value];
            result.POIInteractZoneLocalPositionsX.Value = new float[result.WorldObjectsCount.Value];
            result.POIInteractZoneLocalPositionsY.Value = new float[result.WorldObjectsCount.Value];
            result.POIInteractZoneLocalPositionsZ.Value = new float[result.WorldObjectsCount.Value];

            var dataWithEncounters = new Dictionary<ushort, WorldObjectParamsWithEncounterData>();
            for (int i = 0; i < result.WorldObjectsCount.Value; i++)
            {
                result.WorldObjectsIDs.Value[i] = (ushort)created[i].WorldObjectParams.WorldObjectID;
                result.WorldObjectsPositionsX.Value[i] = created[i].MapPosition.x;
                result.WorldObjectsPositionsY.Value[i] = created[i].MapPosition.y;
                result.WorldObjectsPositionsZ.Value[i] = created[i].MapPosition.z;
                result.WorldObjectsEulersX.Value[i] = created[i].EulersX;
                result.WorldObjectsEulersY.Value[i] = created[i].EulersY;
                result.WorldObjectsEulersZ.Value[i] = created[i].EulersZ;
                // Every object starts neither explored nor passed.
                result.WorldObjectsExploredStates.Value[i] = BoolID.False;
                result.WorldObjectsPassedStates.Value[i] = BoolID.False;
                // POIs placed on an island store the island's index, and every other object stores
                // -1. The index is into that region's own list, so for a later region the island's
                // global position is this value plus the sum of the earlier WorldRegionIDsSize
                // entries.
                result.WorldObjectsRelativesToIDs.Value[i] = (created[i] as POIOnIslandParamsWrapper) is POIOnIslandParamsWrapper holder ? (short)holder.IslandMarkerIDInArray : (short)-1;
                result.POIInteractZoneLocalPositionsX.Value[i] = created[i].POIInteractZoneLocalPosition.x;
                result.POIInteractZoneLocalPositionsY.Value[i] = created[i].POIInteractZoneLocalPosition.y;
                result.POIInteractZoneLocalPositionsZ.Value[i] = created[i].POIInteractZoneLocalPosition.z;

                //cache world objects with encounters data
                if (created[i] is WorldObjectParamsWithEncounterData dataParams)
                {
                    // Only objects whose prefab is WorldObjectWithEncounterData with non-null
                    // EncountersData get rows. This is the same filter CreateMapFromPreset uses
                    // before filling points, chains and states, so no listed object has empty
                    // state lists. The key is the object's global index in created.
                    if (created[i].WorldObjectParams.WorldObjectPrefab is WorldObjectWithEncounterData casted
                        && casted.EncountersData != null)
                    {
                        dataWithEncounters.Add((ushort)i, dataParams);
                    }
                }
            }
            
            //INIT OCCUPIED CELLS COUNTS FOR EACH MAP REGIONS
            result.TinyGridOccupiedCellsIDs.Value = new List<ushort>[notOccupiedMapCells.Count];
            // Each entry is a two-element list [x, y] of a tiny-grid cell whose availability ended
            // false. Cells from all regions share this one flat array.
            for (var i = 0; i < result.TinyGridOccupiedCellsIDs.Value.Length; i++)
            {
                result.TinyGridOccupiedCellsIDs.Value[i] = new List<ushort>();
                result.TinyGridOccupiedCellsIDs.Value[i].Add((ushort)notOccupiedMapCells[i].x);
                result.TinyGridOccupiedCellsIDs.Value[i].Add((ushort)notOccupiedMapCells[i].y);
            }

            // Per-region lengths for the flat cell array above. For example, counts [40, 12] mean
            // entries 0 to 39 are region 0 cells and entries 40 to 51 are region 1 cells.
            result.WorldRegionTinyGridFreeCellsIDsSize.Value = new int[countNotOccupiedMapCellsPerRegion.Length];
            for (var i = 0; i < result.WorldRegionTinyGridFreeCellsIDsSize.Value.Length; i++)
            {
                result.WorldRegionTinyGridFreeCellsIDsSize.Value[i] = countNotOccupiedMapCellsPerRegion[i];
            }

            //INIT OBJECTS WITH ENCOUNTERS DATA    
            result.WorldObjectIDsWithEncounterData.Value = new ushort[dataWithEncounters.Count];
            // Each of these per-object tables has one row per encounter object; row i belongs to
            // world object WorldObjectIDsWithEncounterData[i].
            result.SelectedPointIDs.Value = new List<byte>[dataWithEncounters.Count];
            result.SelectedChainIDs.Value = new List<byte>[dataWithEncounters.Count];
            result.NextEncounterToPlayIDs.Value = new List<byte>[dataWithEncounters.Count];
            result.EncountersStatesIndexes.Value = new List<int>[dataWithEncounters.Count];
            // These gather the state arrays of every selected point of every encounter object into
            // single flat lists. EncountersStatesIndexes records where each object's entries
            // landed.
            var featureStates = new List<int[]>();
            var attitudeStates = new List<int[]>();
            var attemptsStates = new List<int[]>();
            int iterationIndex = 0;
            // The keys are copied in the dictionary's enumeration order. The loop below looks rows
            // up through this array, so row i always matches key i whatever that order is.
            foreach (var pair in dataWithEncounters)
            {
                result.WorldObjectIDsWithEncounterData.Value[iterationIndex] = pair.Key;
                iterationIndex++;
            }
            

            // Copies each object's selected point, chain and next-encounter IDs into fresh lists
            // at the row of its key.
            for (int i = 0; i < result.WorldObjectIDsWithEncounterData.Value.Length; i++)
            {
                result.SelectedPointIDs.Value[i] = new List<byte>();
                for (int j = 0; j < dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].SelectedPointsIDs.Count; j++)
                {
                    result.SelectedPointIDs.Value[i].Add(dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].SelectedPointsIDs[j]);
                }

                result.SelectedChainIDs.Value[i] = new List<byte>();
                for (int j = 0; j < dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].SelectedChainsIDs.Count; j++)
                {
                    result.SelectedChainIDs.Value[i].Add(dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].SelectedChainsIDs[j]);
                }

                result.NextEncounterToPlayIDs.Value[i] = new List<byte>();
                for (int j = 0; j < dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].NextEncountersToPlayIDs.Count; j++)
                {
                    result.NextEncounterToPlayIDs.Value[i].Add(dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].NextEncountersToPlayIDs[j]);
                }

                result.EncountersStatesIndexes.Value[i] = new List<int>();
                // FeaturesState, AttitudesState and AttemptssState are read at the same j, so they
                // must have equal lengths. CreateMapFromPreset adds to all three together, once
                // per selected point.
                for (var j = 0; j < dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].FeaturesState.Count; j++)
                {
                    int[] featuresState = dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].FeaturesState[j];
                    int[] attitudesState = dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].AttitudesState[j];
                    int[] attemptssState = dataWithEncounters[result.WorldObjectIDsWithEncounterData.Value[i]].AttemptssState[j];
                    
                    featureStates.Add(featuresState);
                    attitudeStates.Add(attitudesState);
                    attemptsStates.Add(attemptssState);

                    // Stores the flat position of the state just appended. For example, object A
                    // with 2 points and object B with 1 point give EncountersStatesIndexes [[0,
                    // 1], [2]].
                    result.EncountersStatesIndexes.Value[i].Add(featureStates.Count - 1);
                }
            }


            // Turns each int[] into a List<int> without changing order, so flat row k here is the
            // row that EncountersStatesIndexes points to with k.
            result.EncountersFeatureStates.Value = new List<int>[featureStates.Count];
            for (int i = 0; i < featureStates.Count; i++)
            {
                result.EncountersFeatureStates.Value[i] = new List<int>();
                result.EncountersFeatureStates.Value[i].AddRange(featureStates[i]);
            }

            result.EncountersAttitudeStates.Value = new List<int>[attitudeStates.Count];
            for (int i = 0; i < attitudeStates.Count; i++)
            {
                result.EncountersAttitudeStates.Value[i] = new List<int>();
                result.EncountersAttitudeStates.Value[i].AddRange(attitudeStates[i]);
            }

            result.EncountersAttemptsStates.Value = new List<int>[attemptsStates.Count];
            for (int i = 0; i < attemptsStates.Count; i++)
            {
                result.EncountersAttemptsStates.Value[i] = new List<int>();
                result.EncountersAttemptsStates.Value[i].AddRange(attemptsStates[i]);
            }

            //RESETS MARKERS SPOTS STATES
            result.MarkersSpotsExploredStates.Value = new BoolID[created.Count];

            //INIT REGIONS BG SIZES
            result.WorldRegionSizesX.Value = new float[currentMapGridSizePerRegion.Length];
            // WorldSize is a Vector2 whose y component supplies the Z extent of the region.
            result.WorldRegionSizesZ.Value = new float[currentMapGridSizePerRegion.Length];
            for (int i = 0; i < currentMapGridSizePerRegion.Length; i++)
            {
                result.WorldRegionSizesX.Value[i] = currentMapGridSizePerRegion[i].x;
                result.WorldRegionSizesZ.Value[i] = currentMapGridSizePerRegion[i].y;
            }

            return result;
        }

        /// <summary>
        /// Builds every region's objects and returns them as one list in region order. It also
        /// returns how many objects and how many blocked tiny cells each region contributed, all
        /// blocked tiny cells as one flat list, and each region's WorldSize. Within a region the
        /// steps run in a fixed order: grid placement, flattening, scenario injection, slot
        /// gathering, random island POIs, then encounter setup. Each step reads the allRawObjects
        /// list that the earlier steps built.
        /// </summary>
        public (List<WorldObjectParamsWrapper> created, int[] countPerRegion,
                List<Vector2Int> notOccupiedMapCells, int[] notOccupiedMapCellsCountPerRegion, Vector2[] currentMapGridSizePerRegion)
            CreateMapFromPreset(GameScenario scenario, WorldObjectsData worldObjectsData, Encounters.EncountersData encountersData)
        {
            var result = new List<WorldObjectParamsWrapper>();
            // These arrays are sized by region count and filled at regionIndex at the end of each
            // region pass.
            var countPerRegion = new int[scenario.ScenarioMapPreset.ScenarioRegions.Count];
            var notOccupiedMapCellsByRegion = new List<Vector2Int>();
            var notOccupiedMapCellsCountPerRegion = new int[scenario.ScenarioMapPreset.ScenarioRegions.Count];
            var currentMapGridSizePerRegion = new Vector2[scenario.ScenarioMapPreset.ScenarioRegions.Count];
            for (var regionIndex = 0; regionIndex < scenario.ScenarioMapPreset.ScenarioRegions.Count; regionIndex++)
            {
                ScenarioRegionWrapper scenarioRegion = scenario.ScenarioMapPreset.ScenarioRegions[regionIndex];
                RegionPreset regionPreset = scenarioRegion.RegionPreset;
                Debug.Log($"Creating region {scenarioRegion.ScenarioRegionID}");
                //CREATING MAP GRID CELLS
                var wordObjectsByMapGridSize = new Dictionary<MapGridSizeID, WorldObjectParamsWrapper[,]>();
                // Per-level grids for this region only; they are rebuilt for each region.
                var cellAvailabilityByMapGridSize = new Dictionary<MapGridSizeID, bool[,]>();
                // Object grids for the four levels, each sized to that level's cell counts in the
                // region preset. A cell holds the wrapper placed there, or null when empty.
                wordObjectsByMapGridSize.Add(MapGridSizeID.Big, new WorldObjectParamsWrapper[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Big).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Big).CellsCounts.y]);
                wordObjectsByMapGridSize.Add(MapGridSizeID.Medium, new WorldObjectParamsWrapper[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Medium).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Medium).CellsCounts.y]);
                wordObjectsByMapGridSize.Add(MapGridSizeID.Small, new WorldObjectParamsWrapper[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Small).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Small).CellsCounts.y]);
                wordObjectsByMapGridSize.Add(MapGridSizeID.Tiny, new WorldObjectParamsWrapper[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Tiny).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Tiny).CellsCounts.y]);
                // Availability grids for the same four levels, filled through Populate(true).
                // SpreadOnGrid only places on cells that are true and sets them false after
                // placing.
                cellAvailabilityByMapGridSize.Add(MapGridSizeID.Big, new bool[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Big).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Big).CellsCounts.y].Populate(true));
                cellAvailabilityByMapGridSize.Add(MapGridSizeID.Medium, new bool[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Medium).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Medium).CellsCounts.y].Populate(true));
                cellAvailabilityByMapGridSize.Add(MapGridSizeID.Small, new bool[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Small).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Small).CellsCounts.y].Populate(true));
                cellAvailabilityByMapGridSize.Add(MapGridSizeID.Tiny, new bool[
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Tiny).CellsCounts.x,
                    regionPreset.GridNetByGridSizeID(MapGridSizeID.Tiny).CellsCounts.y].Populate(true));




                /*
                 * SPREAD OBJECTS TO SPAWN, STARTING WITH BIGGEST CELL GRID
                 */
                for (MapGridSizeID i = MapGridSizeID.Big; (int)i < (int)MapGridSizeID.Count; i++)
                {
                    // Walks the grid levels from Big up to Count. IsDefined skips any value in
                    // that range that is not a declared member. Finer levels have larger values,
                    // so islands placed on coarse levels mark their footprint on finer grids
                    // before those grids get their own objects. Within each level, pre-configured
                    // entries go first so their fixed cells are still free.
                    if (System.Enum.IsDefined(typeof(MapGridSizeID), i))
                    {
                        //PERFORM MANUAL PRE_CONFIGURED PLACING FIRST
                        WorldObjectToSpawnOnGrid[] preConfiguredObjectsToSpawn = regionPreset.ObjectsByGridSizeIDForPreConfiguredPlacing(i);
                        SpreadOnGrid(regionPreset, worldObjectsData, i, preConfiguredObjectsToSpawn, ref wordObjectsByMapGridSize, ref cellAvailabilityByMapGridSize);

                        //THEN RANDOM PLACING
                        WorldObjectToSpawnOnGrid[] objectsToSpawn = regionPreset.ObjectsByGridSizeIDForRandomPlacing(i);
                        SpreadOnGrid(regionPreset, worldObjectsData, i, objectsToSpawn, ref wordObjectsByMapGridSize, ref cellAvailabilityByMapGridSize);
                    }
                }

                // Flattens every grid level into one list, with a null filter so every object is
                // kept. An object's position in this list is the island index that slot
                // assignments below refer to.
                var allRawObjects = ObjectsToList(null, ref wordObjectsByMapGridSize);

                // SPREADING SCENARIO ISLAND OBJECTS BASED ON PRE SELECTED ISLAND
                for (int i = 0; i < scenarioRegion.ScenarioObjectsToInject.Count; i++)
                {
                    // A new wrapper is made for every injected entry, even one that is skipped.
                    POIOnIslandParamsWrapper params_on_island = new POIOnIslandParamsWrapper();
                    var objectOnIslandID = scenarioRegion.ScenarioObjectsToInject[i];
                    // IDs with no island group (None) are skipped without a log message.
                    var islandGroupID = objectOnIslandID.GetPOIOnIslandGroupID();
                    if (islandGroupID != WorldObjectID.None)
                    {
                        var fitObjects = new List<WorldObjectParamsWrapper>();
                        for (int j = 0; j < allRawObjects.Count; j++)
                        {
                            // Candidates are islands whose prefab still reports a slot group with
                            // a free slot for this group ID.
                            if (allRawObjects[j].WorldObjectParams.WorldObjectID.IsIsland()
                                && (allRawObjects[j].WorldObjectParams.WorldObjectPrefab as Island).GetSlotGroup_PARAMS_WithAvailableSlot(islandGroupID) != null)
                            {
                                fitObjects.Add(allRawObjects[j]);
                            }
                        }
                        
                        if (fitObjects.Count == 0)
                        {
                            Debug.LogError($"No fit objects for {islandGroupID} {objectOnIslandID}");
                        }
                        else
                        {
                            var sideToSpawn = fitObjects[fitObjects.Count.GetRandom()]; //current spawn side is random
                            //obtaining index in the main world objects list to save globally
                            ushort island_objects_index = (ushort)allRawObjects.IndexOf(sideToSpawn);
                            //obtaining free slot on island side with contains reference
                            var selectedIslandSide = (sideToSpawn.WorldObjectParams.WorldObjectPrefab as Island);
                            var slotGroup = selectedIslandSide.GetSlotGroup_PARAMS_WithAvailableSlot(islandGroupID);
                            // The slot group's index within the island's IslandPOISSlotsParams; it
                            // is saved as GroupSlotID.
                            byte islandGroupSlotID = (byte)selectedIslandSide.IslandPOISSlotsParams.IndexOf(slotGroup);

                            //choose slot ID
                            List<int> freeSlotIDs = new List<int>();
                            // Starts with every slot index of the group; slots already taken on
                            // the same island and group are removed next.
                            for (int j = 0; j < slotGroup.Slots.Count; j++)
                            {
                                freeSlotIDs.Add(j);
                            }

                            //LOOP OVER THE CURRENT ISLAND OBJECTS TO CHECK WHAT SLOTS ARE OCCUPIED HERE
                            var underIslandObjects_WithSelectedIsland_AndSelectedGroup = new List<POIOnIslandParamsWrapper>();
                            // Collects objects already placed on this island in this group, so two
                            // injected objects never share a slot.
                            for (int j = 0; j < allRawObjects.Count; j++)
                            {
                                if (allRawObjects[j] is POIOnIslandParamsWrapper holder && (holder).IslandMarkerIDInArray == island_objects_index && holder.GroupSlotID == islandGroupSlotID)
                                {
                                    underIslandObjects_WithSelectedIsland_AndSelectedGroup.Add(holder);
                                }
                            }
                            //removing already populated slots from the free list
                            for (int j = 0; j < underIslandObjects_WithSelectedIsland_AndSelectedGroup.Count; j++)
                            {
                                if (freeSlotIDs.Contains(underIslandObjects_WithSelectedIsland_AndSelectedGroup[j].SlotID))
                                {
                                    freeSlotIDs.Remove(underIslandObjects_WithSelectedIsland_AndSelectedGroup[j].SlotID);
                                }
                            }

                            // When the chosen group is full, the error is logged and the break
                            // ends injection for the rest of this region's scenario objects.
                            if (freeSlotIDs.Count == 0)
                            {
                                Debug.LogError($"No available slots for {objectOnIslandID}, scenario config wrong");
                                break;
                            }

                            byte islandSlotID = (byte)freeSlotIDs[freeSlotIDs.Count.GetRandom()];
                            WorldObjectParams fitParameters = null;
                            // Looks the ID up among forts, then POIs. The ship lookup runs
                            // afterwards as a separate check, so an ID that passes IsShip takes
                            // its params from Ships.
                            if (objectOnIslandID.IsPOI_ISLAND_FORT())
                            {
                                fitParameters = worldObjectsData.Forts.Find(t => t.WorldObjectID == objectOnIslandID);
                            }
                            else if (objectOnIslandID.IsPOI())
                            {
                                fitParameters = worldObjectsData.POIS.Find(t => t.WorldObjectID == objectOnIslandID);
                            }

                            if (objectOnIslandID.IsShip())
                            {
                                fitParameters = worldObjectsData.Ships.Find(t => t.WorldObjectID == objectOnIslandID);
                            }
                            
                            //Create Params
                            params_on_island.SetParams(fitParameters);
                            params_on_island.IslandMarkerIDInArray = island_objects_index;
                            params_on_island.GroupSlotID = islandGroupSlotID;
                            params_on_island.SlotID = islandSlotID;
                            // World position is the island's map position plus the slot's
                            // RootForSpawn position. The interact zone keeps the slot's local
                            // offset.
                            params_on_island.SetMapPosition(sideToSpawn.MapPosition + slotGroup.Slots[islandSlotID].IslandPOISlotEntry.RootForSpawn.position);
                            params_on_island.SetPOIInteractZoneLocalPosition(slotGroup.Slots[islandSlotID].IslandPOISlotEntry.InteractZoneTransform.localPosition);
                            allRawObjects.Add(params_on_island);
                            Debug.Log($"Added object {params_on_island.WorldObjectParams.WorldObjectID} to {sideToSpawn.WorldObjectParams.WorldObjectID}");
                        }
                    }
                }

                //GATHER INFO ABOUT ALL SLOTS GROUPS ON ALL ISLANDS
                var poisOnIslands = regionPreset.POISToSpawnOnIslands;
                // Maps each root island slot-group ID to the island slot groups that still have
                // free slots. The random POI spread below draws from it.
                var allPOI_OnIslandSlotGroups = new Dictionary<WorldObjectID, List<POIIslandGroupWrapper>>();
                for (WorldObjectID i = WorldObjectID.POI_ONISLANDS_FORTS; (ushort)i < (ushort)WorldObjectID.TotalPOI_OnIslandSlotGroups; i++)
                {
                    // Keeps only defined IDs in the range whose names contain no lowercase
                    // letters. For example, a name with 10 letters that are all uppercase passes,
                    // while one lowercase letter drops it.
                    if (Enum.IsDefined(typeof(WorldObjectID), i) && i.ToString().Count(char.IsLetter) == i.ToString().Count(char.IsUpper))
                    {
                        allPOI_OnIslandSlotGroups.Add(i, new List<POIIslandGroupWrapper>());
                    }
                }

                // The ushort loop index is the island's position in allRawObjects, the same value
                // injected objects store in IslandMarkerIDInArray.
                for (ushort i = 0; i < allRawObjects.Count; i++)
                {
                    //GET SLOT GROUPS BY GROUP ID
                    if (allRawObjects[i].WorldObjectParams.WorldObjectID.IsIsland())
                    {
                        var objs = (allRawObjects[i].WorldObjectParams.WorldObjectPrefab as Island).IslandPOISSlotsParams;
                        foreach (var slots in objs)
                        {
                            // Works on a separate group params object built from the prefab's
                            // group and drops the slots that injected objects already use on this
                            // island and group. Slots are matched by their IslandPOISlotEntry.
                            var groupParams = new Island_POI_SlotGroup_Params(slots);
                            foreach (var used in allRawObjects.OfType<POIOnIslandParamsWrapper>().Where(t => t.IslandMarkerIDInArray == i && t.GroupSlotID == objs.IndexOf(slots)))
                            {
                                groupParams.Slots.RemoveAll(t => t.IslandPOISlotEntry == slots.Slots[used.SlotID].IslandPOISlotEntry);
                            }

                            // Only groups with at least one free slot are offered. Each group's
                            // POISLOTID must be one of the keys built above, or the indexer
                            // throws.
                            if (groupParams.Slots.Count != 0)
                            {
                                allPOI_OnIslandSlotGroups[slots.POISLOTID].Add(new POIIslandGroupWrapper(groupParams, i));
                            }
                        }
                    }
                }

                //SPREADING OTHER POIS ON ALL PARTS OF THE ARCHIPELAGO
                //RESULTS STORED IN ALL RAW OBJECTS, AND MAIN OBJECT WILL GATHER DATA FROM THERE
                for (int i = 0; i < poisOnIslands.Length; i++)
                {
                    // Only island POI IDs that are also root group keys can be spread; any other
                    // entry is logged and skipped.
                    if (!poisOnIslands[i].WorldObjectID.IsPOI_ISLAND())
                    {
                        Debug.Log($"Wrong WorldObjectToSpawn ID {poisOnIslands[i].WorldObjectID}, expected any ROOT! POIONISLAND");
                        continue;
                    }

                    if (!allPOI_OnIslandSlotGroups.ContainsKey(poisOnIslands[i].WorldObjectID))
                    {
                        Debug.Log($"Wrong WorldObjectToSpawn ID {poisOnIslands[i].WorldObjectID}, should be ROOT GROUP");
                        continue;
                    }


                    WorldObjectParams[] fitOnIslandsObjectParams = Array.Empty<WorldObjectParams>();

                    //filling array, because while capable of being overriden, method selects which list to pick
                    fitOnIslandsObjectParams = worldObjectsData.GetFitPOI(poisOnIslands[i].WorldObjectID);
                    if (fitOnIslandsObjectParams.Length == 0)
                    {
                        Debug.LogError($"No fit params found for {poisOnIslands[i].WorldObjectID}, check world object data");
                        continue;
                    }

                    // How many of this POI to try to place, taken from the entry's Amount range.
                    int overall_objects_count = poisOnIslands[i].Amount.x.GetRandom(poisOnIslands[i].Amount.y);
                    int obecjtCounter = 0;

                    for (int k = 0; k < overall_objects_count; k++)
                    {
                        // With a single candidate it is used directly; otherwise one is picked at
                        // random on every pass, so repeats are possible.
                        WorldObjectParams fit_parameters = fitOnIslandsObjectParams.Length == 1 ? fitOnIslandsObjectParams[0] : fitOnIslandsObjectParams[fitOnIslandsObjectParams.Length.GetRandom()];

                        // Stops this entry once no group with free slots is left for its group ID.
                        if (allPOI_OnIslandSlotGroups[poisOnIslands[i].WorldObjectID].Count == 0)
                        {
                            Debug.Log($"No available slots for {poisOnIslands[i].WorldObjectID} left");
                            break;
                        }

                        obecjtCounter++;

                        POIOnIslandParamsWrapper result_params = new POIOnIslandParamsWrapper();
                        // Picks a random group, then a random slot in it, and removes that slot. A
                        // group left empty is dropped from the list, so no slot is handed out
                        // twice and the emptiness check above stays accurate.
                        ushort randomGroupID = (ushort)allPOI_OnIslandSlotGroups[poisOnIslands[i].WorldObjectID].Count.GetRandom();
                        POIIslandGroupWrapper randomIslandSlotGroupHolder = allPOI_OnIslandSlotGroups[poisOnIslands[i].WorldObjectID][randomGroupID];
                        ushort randomSlotID = (ushort)randomIslandSlotGroupHolder.Island_POI_SlotGroup_Params.Slots.Count.GetRandom();
                        Island_POI_Slot_Params randomIslandSlotParams = randomIslandSlotGroupHolder.Island_POI_SlotGroup_Params.Slots[randomSlotID];
                        randomIslandSlotGroupHolder.Island_POI_SlotGroup_Params.Slots.Remove(randomIslandSlotParams);

                        if (randomIslandSlotGroupHolder.Island_POI_SlotGroup_Params.Slots.Count == 0)
                        {
                            allPOI_OnIslandSlotGroups[poisOnIslands[i].WorldObjectID].Remove(randomIslandSlotGroupHolder);
                        }

                        result_params.SetParams(fit_parameters);
                        result_params.IslandMarkerIDInArray = randomIslandSlotGroupHolder.IslandIDInArray;
                        // Places the POI at the owning island's map position plus the slot's
                        // RootForSpawn position, and copies the slot's rotation.
                        result_params.SetMapPosition(allRawObjects[randomIslandSlotGroupHolder.IslandIDInArray].MapPosition + randomIslandSlotParams.IslandPOISlotEntry.RootForSpawn.position);
                        result_params.SetEulers(randomIslandSlotParams.IslandPOISlotEntry.RootForSpawn.eulerAngles);
                        result_params.SetPOIInteractZoneLocalPosition(randomIslandSlotParams.IslandPOISlotEntry.InteractZoneTransform.localPosition);
                        allRawObjects.Add(result_params);
                    }
                }

                //POPULATE WITH ENCOUNTER FEATURES*STATES ETC
                for (ushort i = 0; i < allRawObjects.Count; i++)
                {
                    // Only wrappers for encounter objects whose prefab has EncountersData are set
                    // up here; ScenarioMapPresetToWorldData uses the same filter.
                    if (allRawObjects[i] is WorldObjectParamsWithEncounterData dataParams)
                    {
                        var spotWithEncounters = dataParams.WorldObjectParams.WorldObjectPrefab as WorldObjectWithEncounterData;
                        if (spotWithEncounters == null || spotWithEncounters.EncountersData == null)
                        {
                            continue;
                        }

                        //SELECT CHAINS BASED ON POINTS DATA (RANDOMIZATION HAS POSSIBLE DEVELOPMENTS)
                        var selectedPointIDs = new List<byte>();
                        // Number of encounter points to pick, taken from MinMaxPoints. It must not
                        // exceed EncounterIslandPoints.Length, because each pick removes one
                        // index. Both values go through byte casts.
                        byte selectedSpotAmount = (byte)
                            spotWithEncounters.EncountersData.MinMaxPoints.x
                                .GetRandom(spotWithEncounters.EncountersData.MinMaxPoints.y);
                        //SELECT RANDOM INDEXES WITHOUT DUPLICATES
                        var fullIndexesList = new List<byte>();
                        for (byte j = 0; j < spotWithEncounters.EncountersData.EncounterIslandPoints.Length; j++)
                        {
                            fullIndexesList.Add(j);
                        }

                        // Picks without duplicates by removing each chosen index. For example,
                        // with 4 points and 2 picks, list [0, 1, 2, 3] gives up index 1 (point 1)
                        // and leaves [0, 2, 3]. A second pick at index 2 then yields point 3.
                        for (int j = 0; j < selectedSpotAmount; j++)
                        {
                            byte randomIndex = (byte)fullIndexesList.Count.GetRandom();
                            selectedPointIDs.Add(fullIndexesList[randomIndex]);
                            fullIndexesList.RemoveAt(randomIndex);
                        }

                        dataParams.SelectedPointsIDs = selectedPointIDs;

                        //AFTER POINTS ARE SELECTED, CHOOSE CHAINS FOR THEM
                        var selectedChainIDs = new List<byte>();
                        for (int j = 0; j < selectedPointIDs.Count; j++)
                        {
                            // One chain index per selected point, chosen from that point's
                            // EncounterChains. Position j lines up with SelectedPointsIDs[j].
                            selectedChainIDs.Add((byte)spotWithEncounters.EncountersData.EncounterIslandPoints[selectedPointIDs[j]].EncounterChains
                                .Length.GetRandom());
                        }

                        dataParams.SelectedChainsIDs = selectedChainIDs;

                        // APPLY CHAIN AN ENCOUNTERS DATA
                        //IT IS INSTANTLY SELECTED FROM 0 POINT
                        var nextEncounterToPlayIDs = new List<byte>();
                        // Every selected point starts its chain at encounter 0.
                        for (int j = 0; j < selectedPointIDs.Count; j++)
                        {
                            nextEncounterToPlayIDs.Add(0);
                        }

                        dataParams.NextEncountersToPlayIDs = nextEncounterToPlayIDs;

                        //POPULATE EVERY ENCOUNTER WITH STARTING INDEXERS
                        for (byte j = 0; j < selectedPointIDs.Count; j++)
                        {
                            // Resolves the chain picked for point j, so the state arrays below are
                            // sized to that chain's encounters.
                            var selectedChainID = selectedChainIDs[j];
                            var encounterChain = spotWithEncounters.EncountersData.EncounterIslandPoints[selectedPointIDs[j]].EncounterChains[selectedChainID];

                            // One slot per encounter in the chain. For example, a chain of 3
                            // encounters gives three arrays of length 3.
                            var encounterFeaturesStates = new int[encounterChain.Encounters.Length];
                            var encounterAttitudesStates = new int[encounterChain.Encounters.Length];
                            var encounterAttemptsStates = new int[encounterChain.Encounters.Length];
                            int encounterIndex = 0;
                            while (encounterIndex < encounterFeaturesStates.Length)
                            {
                                // Every encounter ID used in a chain must exist in
                                // encountersData.Encounters, since a failed Find returns null and
                                // the next line dereferences it.
                                var encounterParams = encountersData.Encounters.Find(t => t.EncounterID == encounterChain.Encounters[encounterIndex].EncounterID);
 
                                // Each encounter starts from a random preset in
                                // StartFeaturesStatePresets, while attitude and attempts start at
                                // 0.
                                var randomStartFeatureStatePresetIndex =
                                    encounterParams.StartFeaturesStatePresets.Length.GetRandom();
                                encounterFeaturesStates[encounterIndex] = encounterParams.StartFeaturesStatePresets[randomStartFeatureStatePresetIndex];
                                
                                encounterAttitudesStates[encounterIndex] = 0;
                                
                                encounterAttemptsStates[encounterIndex] = 0;
                                encounterIndex++;
                            }
                            
                            // One array per selected point, appended in point order, so
                            // FeaturesState[j] pairs with SelectedPointsIDs[j]. The flattening in
                            // ScenarioMapPresetToWorldData relies on these three lists having
                            // equal lengths.
                            dataParams.FeaturesState.Add(encounterFeaturesStates);
                            dataParams.AttitudesState.Add(encounterAttitudesStates);
                            dataParams.AttemptssState.Add(encounterAttemptsStates);
                        }
                    }
                }


                //RETURN RESULTS
                int overallObjectsInRegion = 0;
                // Appends this region's objects after those of earlier regions and records how
                // many were added; WorldRegionIDsSize is built from these counts.
                for (var j = 0; j < allRawObjects.Count; j++)
                {
                    result.Add(allRawObjects[j]);
                    overallObjectsInRegion++;
                }

                countPerRegion[regionIndex] = overallObjectsInRegion;


                /* 
                 * GETTING THE OCCUPIED CELLS FOR SIMPLE USE LATER
                 */
                int overallNotOccupiedCellsInRegion = 0;
                // Tiny cells still false after all placement are the ones taken by placed objects
                // or blocked by island footprints. They are collected x-major, then y.
                var tinyGrid = cellAvailabilityByMapGridSize[MapGridSizeID.Tiny];
                for (var j = 0; j < tinyGrid.GetLength(0); j++)
                {
                    for (var k = 0; k < tinyGrid.GetLength(1); k++)
                    {
                        if (!tinyGrid[j, k])
                        {
                            notOccupiedMapCellsByRegion.Add(new Vector2Int(j, k));
                            overallNotOccupiedCellsInRegion++;
                        }
                    }
                }

                notOccupiedMapCellsCountPerRegion[regionIndex] = overallNotOccupiedCellsInRegion;
                // Stores the region's WorldSize; ScenarioMapPresetToWorldData splits it into the X
                // and Z size arrays.
                currentMapGridSizePerRegion[regionIndex] = scenario.ScenarioMapPreset.ScenarioRegions[regionIndex].RegionPreset.WorldSize;
            }

            return (created: result,
                countPerRegion: countPerRegion,
                notOccupiedMapCells: notOccupiedMapCellsByRegion,
                notOccupiedMapCellsCountPerRegion: notOccupiedMapCellsCountPerRegion,
                currentMapGridSizePerRegion: currentMapGridSizePerRegion);
        }

        /// <summary>
        /// Flattens the grid dictionary into a list. It walks levels in the dictionary's
        /// enumeration order and each grid by first index, then second index. When checkerDelegate
        /// is null every object is kept; otherwise only objects whose ID it accepts are kept.
        /// </summary>
        private List<WorldObjectParamsWrapper> ObjectsToList(
            [CanBeNull] Func<WorldObjectID, bool> checkerDelegate,
            ref Dictionary<MapGridSizeID, WorldObjectParamsWrapper[,]> objects)
        {
            var res = new List<WorldObjectParamsWrapper>();
            foreach (var pair in objects)
            {
                var items = pair.Value;
                // GetUpperBound is inclusive, which is why the loops below use <=.
                var i = items.GetUpperBound(0);
                var j = items.GetUpperBound(1);
                for (int idx_i = items.GetLowerBound(0); idx_i <= i; idx_i++)
                {
                    for (int idx_j = items.GetLowerBound(1); idx_j <= j; idx_j++)
                    {
                        var s = items[idx_i, idx_j];
                        // Empty cells and wrappers without params are skipped.
                        if (s != null && s.WorldObjectParams != null)
                        {
                            if (checkerDelegate == null || checkerDelegate(s.WorldObjectParams.WorldObjectID))
                            {
                                res.Add(s);
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Places the objects of one grid level into random free cells, or into a fixed CellID,
        /// then marks those cells unavailable. For islands it also marks the covered cells of every
        /// finer level, using the island's MapGrid. The grid dictionaries are shared with the
        /// caller, so each placement affects later calls.
        /// </summary>
        private void SpreadOnGrid(
            RegionPreset regionPreset,
            WorldObjectsData worldObjectsData,
            MapGridSizeID mapGridSizeID,
            WorldObjectToSpawnOnGrid[] objectsToSpawn,
            ref Dictionary<MapGridSizeID, WorldObjectParamsWrapper[,]> markersByGridSizeID,
            ref Dictionary<MapGridSizeID, bool[,]> cellAvailabilityByGridSizeID)
        {
            // A null or empty spawn list leaves both grids unchanged.
            if (objectsToSpawn == null || objectsToSpawn.Length == 0)
            {
                return;
            }

            for (var i = 0; i < objectsToSpawn.Length; i++)
            {
                // An Amount is used only when both bounds are positive and x is not above y. For
                // example, (3, 1) or (0, 2) is logged and skipped.
                if (objectsToSpawn[i].Amount.x <= 0
                    || objectsToSpawn[i].Amount.y <= 0
                    || objectsToSpawn[i].Amount.x > objectsToSpawn[i].Amount.y)
                {
                    Debug.LogError($"Can't spawn objects {objectsToSpawn[i].WorldObjectID}");
                    continue;
                }

                int amountToSpawn = objectsToSpawn[i].Amount.GetRandom();
                var available_on_grid = new List<Vector2Int>();
                // Snapshot of this level's free cells, taken once per spawn entry.
                for (int j = 0; j < cellAvailabilityByGridSizeID[mapGridSizeID].GetLength(0); j++)
                {
                    for (int k = 0; k < cellAvailabilityByGridSizeID[mapGridSizeID].GetLength(1); k++)
                    {
                        if (cellAvailabilityByGridSizeID[mapGridSizeID][j, k])
                        {
                            available_on_grid.Add(new Vector2Int(j, k));
                        }
                    }
                }

                // When too few free cells remain, the error is logged and the return ends the
                // call, so later entries in objectsToSpawn are not placed either.
                if (available_on_grid.Count < amountToSpawn)
                {
                    Debug.LogError($"Cells count with {objectsToSpawn[i].WorldObjectID} less than amount to spawn");
                    return;
                }

                // Candidate params are chosen by category. The checks are separate ifs, so an ID
                // matching several categories takes the last matching list.
                WorldObjectParams[] fitParameters = Array.Empty<WorldObjectParams>();
                //filling array, because while capable of being overriden, method selects which list to pick
                if (objectsToSpawn[i].WorldObjectID.IsIsland())
                {
                    fitParameters = worldObjectsData.GetFitIslands(objectsToSpawn[i].WorldObjectID);
                }
                if (objectsToSpawn[i].WorldObjectID.IsShip())
                {
                    fitParameters = worldObjectsData.GetFitShips(objectsToSpawn[i].WorldObjectID).ToArray();
                }
                if (objectsToSpawn[i].WorldObjectID.IsPOI())
                {
                    fitParameters = worldObjectsData.GetFitPOI(objectsToSpawn[i].WorldObjectID).ToArray();
                }
                if (objectsToSpawn[i].WorldObjectID.IsLOOTBOX())
                {
                    fitParameters = worldObjectsData.GetFitLootBox(objectsToSpawn[i].WorldObjectID).ToArray();
                }
                
                //check for params
                if (fitParameters.Length == 0)
                {
                    Debug.LogError($"No world objects {objectsToSpawn[i].WorldObjectID}");
                    continue;
                }
                // Working copy of the candidates. Island params are removed once used, so each
                // island prefab appears at most once per entry, while other kinds may repeat.
                var _treatParameterAsIndividual_ = fitParameters.ToList();

                //do spreading
                while (amountToSpawn > 0 && available_on_grid.Count > 0 && _treatParameterAsIndividual_.Count > 0)
                {
                    // (-1, -1) is only a placeholder until a cell is chosen below.
                    Vector2Int pos = new Vector2Int(-1, -1);
                    // A fixed CellID is used as is, and clearing the free list ends the loop after
                    // this pass, so a fixed entry places at most one object whatever its amount.
                    if (objectsToSpawn[i].CellID.x >= 0)

                    {
                        if (objectsToSpawn[i].CellID.x >= 0)
                        {
                            pos = objectsToSpawn[i].CellID;
                            available_on_grid.Clear();
                        }
                    }
                    else
                    {
                        // Otherwise a random free cell is taken and removed from the snapshot, so
                        // a cell is never drawn twice for one entry.
                        int randomCellIndex = AlvaNex.Randomizer.GetRandom(0, available_on_grid.Count);
                        pos = available_on_grid[randomCellIndex];
                        available_on_grid.RemoveAt(randomCellIndex);
                    }


                    // Skips cells that are no longer available. This matters for a fixed CellID,
                    // which is not taken from the free list.
                    if (cellAvailabilityByGridSizeID[mapGridSizeID][pos.x, pos.y])
                    {
                        var randObjInRangeInd = _treatParameterAsIndividual_.Count.GetRandom();
                        var selectedParams = _treatParameterAsIndividual_[randObjInRangeInd];
                        if (objectsToSpawn[i].WorldObjectID.IsIsland())
                        {
                            _treatParameterAsIndividual_.RemoveAt(randObjInRangeInd);
                        }

                        // The wrapper comes from the prefab, so its subtype (for example one
                        // carrying encounter data) follows the prefab. The params are set on it
                        // next.
                        var markerParams = selectedParams.WorldObjectPrefab.GetParamsWrapperInstance();
                        markersByGridSizeID[mapGridSizeID][pos.x, pos.y] = markerParams;
                        markersByGridSizeID[mapGridSizeID][pos.x, pos.y].SetParams(selectedParams);
                        Vector3 posi;
                        // Tiny cells use the offset cell position; coarser levels use the cell
                        // centre, which the island footprint check below also uses as its origin.
                        if (mapGridSizeID == MapGridSizeID.Tiny)
                        {
                            posi = regionPreset.GetCellPositionWithOffset(pos.x, pos.y, mapGridSizeID);
                        }
                        else
                        {
                            posi = regionPreset.GetCellCenterPosition(pos.x, pos.y, mapGridSizeID);
                        }

                        markersByGridSizeID[mapGridSizeID][pos.x, pos.y].SetMapPosition(posi);
                        amountToSpawn -= 1;

                        // Marks the cell as taken on this level so later entries and the final
                        // blocked-cell scan see it.
                        cellAvailabilityByGridSizeID[mapGridSizeID][pos.x, pos.y] = false;

                        if (markerParams.WorldObjectParams != null && markerParams.WorldObjectParams.WorldObjectPrefab != null)
                        {
                            if (markerParams.WorldObjectParams.WorldObjectID.IsIsland())
                            {
                                var cast = markerParams.WorldObjectParams.WorldObjectPrefab as Island;
                                if (cast.MapGrid == null)
                                {
                                    Debug.LogError($"Map grid in {markerParams.WorldObjectParams.WorldObjectID} is not assigned");
                                    break;
                                }

                                // For each finer level, finds the finer cells under this coarse
                                // cell. For example, 4 Big columns and 32 Tiny columns give xCount
                                // 8, so an island at Big x = 2 covers Tiny columns 16 to 23.
                                for (var l = MapGridSizeID.Tiny; l > mapGridSizeID; l--)
                                {
                                    int xCount =
                                        regionPreset.GridNetByGridSizeID(l).CellsCounts.x /
                                        regionPreset.GridNetByGridSizeID(mapGridSizeID).CellsCounts.x;
                                    int zCount =
                                        regionPreset.GridNetByGridSizeID(l).CellsCounts.y /
                                        regionPreset.GridNetByGridSizeID(mapGridSizeID).CellsCounts.y;
                                    int xStart = xCount * pos.x;
                                    int zStart = zCount * pos.y;
                                    for (var ix = xStart; ix < xStart + xCount; ix++)
                                    {
                                        for (var iz = zStart; iz < zStart + zCount; iz++)
                                        {
                                            var objectPos =
                                                regionPreset.GetCellCenterPosition(ix, iz, l);
                                            var checkerPos =
                                                regionPreset.GetCellCenterPosition(pos.x, pos.y, mapGridSizeID);
                                            // Centre of the finer cell relative to the island's
                                            // cell centre, which is the frame the island's MapGrid
                                            // is checked in.
                                            var realPos = objectPos - checkerPos;
                                            var eulers = Quaternion.Euler(0, markerParams.EulersY, 0);
                                            // Tests the finer cell's area against the island's
                                            // MapGrid, using the finer cell's x size and the
                                            // island's Y rotation. The result is written straight
                                            // into that level's availability.
                                            bool result = cast.MapGrid.IsAreaClear(
                                                realPos,
                                                regionPreset.GridNetByGridSizeID(l).CellSize.x,
                                                eulers);
                                            cellAvailabilityByGridSizeID[l][ix, iz] = result;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
