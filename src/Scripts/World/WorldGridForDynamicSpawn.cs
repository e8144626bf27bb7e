/*
 * Keeps a grid of spawn cells for each region and picks spawn points from it. Each cell holds a
 * center position in world-root local space and an availability flag. Init builds every region's
 * tiny-size grid from the map preset and marks the cells listed in save data as unavailable.
 * GetPlayerSpawnPositionInRegion maps a travel direction to an edge cell. If that cell is taken,
 * it falls back to GetSpawnPositionNearTarget, which gathers nearby available cells at least
 * minDistance away and returns a random one. Init must run before either query, since both read
 * the dictionaries it fills.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace World
{
    [System.Serializable]
    public class WorldGridCell
    {
        /// <summary>
        /// False until SetAvailabilityState is called; Init sets every cell explicitly after
        /// creating it.
        /// </summary>
        public bool Available { get; private set; }
        public Vector3 LocalPosInWorldRoot { get; private set; }

        public WorldGridCell(Vector3 localPosInWorldRoot)
        {
            LocalPosInWorldRoot = localPosInWorldRoot;
        }

        public void SetAvailabilityState(bool available)
        {
            Available = available;
        }
    }
    
    public class WorldGridForDynamicSpawn : MonoBehaviour
    {
        /// <summary>
        /// Cells per region are indexed [x, y], and y rows count downward from the region's +z
        /// edge, which is the index math both queries use.
        /// </summary>
        [SerializeField] private Dictionary<WorldMap.ScenarioRegionID, WorldGridCell[,]> _regionGridCells = new Dictionary<WorldMap.ScenarioRegionID, WorldGridCell[,]>();
        private Dictionary<WorldMap.ScenarioRegionID, Vector2> _halfRegionSize = new Dictionary<WorldMap.ScenarioRegionID, Vector2>();
        private Dictionary<WorldMap.ScenarioRegionID, Vector2> _regionCellSize = new Dictionary<WorldMap.ScenarioRegionID, Vector2>();
        private CYNOVIA.FloatingOriginMC _floatingOriginMc;
        private Transform _worldRoot;
        private TravelSystem _travelSystem;

        public void Init(SaveSystem.WorldData worldData, WorldMap.ScenarioMapPreset scenarioMapPreset, CYNOVIA.FloatingOriginMC floatingOriginMc, TravelSystem travelSystem, Transform worldRoot)
        {
            _floatingOriginMc = floatingOriginMc;
            _travelSystem = travelSystem;
            _worldRoot = worldRoot;
            
            // Running offset into the flat saved cell list, which holds each region's entries back
            // to back in WorldRegionIDs order.
            int lastRegionFreeCellIndex = 0;
            for (int i = 0; i < worldData.WorldRegionIDs.Value.Length; i++)
            {
                WorldMap.ScenarioRegionID regionID = (WorldMap.ScenarioRegionID)worldData.WorldRegionIDs.Value[i];
                int freeCellsCount = worldData.WorldRegionTinyGridFreeCellsIDsSize.Value[i];

                List<Vector2Int> freeCellsIndexes = new List<Vector2Int>();
                for (int j = lastRegionFreeCellIndex; j < freeCellsCount + lastRegionFreeCellIndex; j++)
                {
                    freeCellsIndexes.Add(new Vector2Int((int)worldData.TinyGridOccupiedCellsIDs.Value[j][0], (int)worldData.TinyGridOccupiedCellsIDs.Value[j][1]));
                }

                lastRegionFreeCellIndex += freeCellsCount;
                
                // The save arrays and ScenarioRegions are read with the same index i, so both must
                // list the regions in the same order.
                int gridX = scenarioMapPreset.ScenarioRegions[i].RegionPreset.GridNetByGridSizeID(WorldMap.MapGridSizeID.Tiny).CellsCounts.x;
                int gridY = scenarioMapPreset.ScenarioRegions[i].RegionPreset.GridNetByGridSizeID(WorldMap.MapGridSizeID.Tiny).CellsCounts.y;
                _regionGridCells.Add(regionID, new WorldGridCell[gridX, gridY]);

                for (int x = 0; x < gridX; x++)
                {
                    for (int y = 0; y < gridY; y++)
                    {
                        _regionGridCells[regionID][x,y] = new WorldGridCell(scenarioMapPreset.ScenarioRegions[i].RegionPreset.GetCellCenterPosition(x,y, WorldMap.MapGridSizeID.Tiny));
                        // Every cell starts available; the loop below then switches off only the
                        // cells read from save data.
                        _regionGridCells[regionID][x,y].SetAvailabilityState(true);
                    }
                }

                for (int j = 0; j < freeCellsIndexes.Count; j++)
                {
                    _regionGridCells[regionID][freeCellsIndexes[j].x, freeCellsIndexes[j].y].SetAvailabilityState(false);
                }
                
                // Half sizes and cell sizes are cached for turning a position into a cell index. A
                // region id that appears twice makes Dictionary.Add throw, as it also does on a
                // second Init call.
                _halfRegionSize.Add(regionID, scenarioMapPreset.ScenarioRegions[i].RegionPreset.WorldSize*0.5f);
                _regionCellSize.Add(regionID, scenarioMapPreset.ScenarioRegions[i].RegionPreset.GridNetByGridSizeID(WorldMap.MapGridSizeID.Tiny).CellSize);
            }
        }

        public Vector3 GetPlayerSpawnPositionInRegion(WorldMap.ScenarioRegionID regionID,Vector2 travelDirection, float minDistance, float maxDistance)
        {
            int gridSizeInCellsX = _regionGridCells[regionID].GetLength(0);
            int gridSizeInCellsY = _regionGridCells[regionID].GetLength(1);

            // Negated so the chosen cell lies on the side facing the region the player came from.
            travelDirection = -travelDirection;
            // Each component goes from [-1,1] to [0,1], and Lerp clamps the factor. Example on a
            // 10x10 grid: travel (1,0) becomes (-1,0), then (0,0.5), which gives cell x 0 and row
            // (int)(10*(1-0.5)) = 5.
            Vector2 relativeTargetPosInRegion = new Vector2(Mathf.Lerp(0,1,(travelDirection.x + 1)/2), Mathf.Lerp(0,1,(travelDirection.y + 1)/2));
            // Min stops a factor of exactly 1 from indexing one past the last cell. y is flipped
            // because rows grow toward -z.
            Vector2Int tryCellIndex = new Vector2Int(Mathf.Min((int)(gridSizeInCellsX*relativeTargetPosInRegion.x), gridSizeInCellsX - 1), Mathf.Min((int)(gridSizeInCellsY*(1-relativeTargetPosInRegion.y)), gridSizeInCellsY - 1));
            
            if(_regionGridCells[regionID][tryCellIndex.x, tryCellIndex.y].Available)
                return _regionGridCells[regionID][tryCellIndex.x, tryCellIndex.y].LocalPosInWorldRoot;

            // The cell position is already world-root local, so inversePoint is false.
            return GetSpawnPositionNearTarget(regionID,  _regionGridCells[regionID][tryCellIndex.x, tryCellIndex.y].LocalPosInWorldRoot, minDistance, maxDistance, false);
        }

        public Vector3 GetSpawnPositionNearTarget(WorldMap.ScenarioRegionID regionID, Vector3 targetWorldPositionInRegion, float minDistance, float maxDistance, bool inversePoint = true)
        {
            // World positions are moved into world-root local space unless the caller passes a
            // local position with inversePoint false.
            Vector3 targetPos = inversePoint ? _worldRoot.InverseTransformPoint(targetWorldPositionInRegion) : targetWorldPositionInRegion;
            Vector2 halfRegionSize = _halfRegionSize[regionID];
            Vector2 regionCellSize = _regionCellSize[regionID];

            // The region is centered on the root origin, with x counted from the -x edge and rows
            // from the +z edge. Example: half size (500,500), cell size (50,50) and local
            // (-480,0,480) give cell (0,0).
            Vector2Int cellIndex = new Vector2Int((int)((targetPos.x+halfRegionSize.x)/regionCellSize.x), (int)((halfRegionSize.y - targetPos.z)/regionCellSize.y));

            // Clamping maps targets outside the region to the nearest border cell.
            cellIndex.x = Mathf.Clamp(cellIndex.x, 0, _regionGridCells[regionID].GetLength(0) - 1);
            cellIndex.y = Mathf.Clamp(cellIndex.y, 0, _regionGridCells[regionID].GetLength(1) - 1);

            // Search radius in cells, taken from the x cell size only, so 1000 over 50 gives 20.
            // maxDistance is not checked again as a distance.
            int maxNeigbsOffset = (int)(maxDistance / regionCellSize.x);
            
            List<int[,]> cellsIndexes = AlvaNex.Calcs.GetNeighboursIndexes(cellIndex.x, cellIndex.y, _regionGridCells[regionID].GetLength(0), _regionGridCells[regionID].GetLength(1), maxNeigbsOffset);

            // Walking backwards keeps RemoveAt from skipping entries. Each neighbour's x and y are
            // read from [0,0] and [0,1].
            for (int i = cellsIndexes.Count - 1; i >= 0; i--)
            {
                if (!_regionGridCells[regionID][cellsIndexes[i][0, 0], cellsIndexes[i][0, 1]].Available)
                {
                    cellsIndexes.RemoveAt(i);
                    continue;
                }

                if (Vector3.Distance(targetPos, _regionGridCells[regionID][cellsIndexes[i][0, 0], cellsIndexes[i][0, 1]].LocalPosInWorldRoot) < minDistance)
                {
                    cellsIndexes.RemoveAt(i);
                }
            }

            // When no candidate remains, Vector3.zero is returned.
            if (cellsIndexes.Count == 0)
                return Vector3.zero;
            
            // Picks one of the remaining candidates through AlvaNex.Randomizer.
            int randomCell = AlvaNex.Randomizer.GetRandom(0, cellsIndexes.Count);

            return _regionGridCells[regionID][cellsIndexes[randomCell][0,0], cellsIndexes[randomCell][0,1]].LocalPosInWorldRoot;
        }
    }
}
