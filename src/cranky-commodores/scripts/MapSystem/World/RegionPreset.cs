/*
 * Asset describing one region's world: its size, a grid per MapGridSizeID, objects to place on
 * those grids, features, and points of interest for islands. OnValidate keeps the grid list
 * indexed by enum value, recomputes cell sizes from the world size and re-clamps each object's
 * cell. The position helpers turn a cell index into a world position centred on the origin, with
 * row 0 at the top (+z).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaNex;
using Sirenix.OdinInspector;
using UnityEngine;

namespace WorldMap {
    [Serializable, CreateAssetMenu(menuName = "WorldMap/New region preset")]
    public class RegionPreset : SerializedScriptableObject {
        public static float WorldSizeFactorBorders = 1.2f; //So MapWorldHandler will be able to place an island at the go around the world corner, where MapBorderTriggers are located

        [SerializeField]
        private Vector2 _worldSize;
        /// <summary>
        /// Read-only in the inspector and filled by OnValidate; lookups index it by
        /// (int)MapGridSizeID, so each grid's list position must equal its enum value.
        /// </summary>
        [SerializeField, ReadOnly]
        private List<GridNet> _gridNets = new();
        [SerializeField]
        private List<WorldObjectToSpawnOnGrid> _objectsToSpawnOnGrid;
        [Range(0f, 1f)]
        private static float _randomPositionOffsetByCellSize = 0; //Meaning that WorldObjectToSpawnOnGrid will be placed in cell at some random place, not exactly in the center
        public List<RegionFeature> Features = new ();

        [SerializeField]
        private WorldObjectToSpawn[] _poisToSpawnOnIslands;

        public Vector2 WorldSize => _worldSize;

        public GridNet GridNetByGridSizeID(MapGridSizeID gridSizeID) {
            // There is no search by ID here: the lookup relies on the list order that OnValidate
            // maintains.
            return _gridNets[(int)gridSizeID];
        }

        public WorldObjectToSpawnOnGrid[] ObjectsByGridSizeIDForPreConfiguredPlacing(MapGridSizeID gridSizeID) {
            // A cell of (-1,-1) marks random placement, and this list needs both coordinates set;
            // an entry with only one coordinate at -1 lands in neither list.
            return _objectsToSpawnOnGrid.Where(t => t.GridSizeID == gridSizeID &&
                                                    t.CellID.x != -1 && t.CellID.y != -1).ToArray();
        }

        public WorldObjectToSpawnOnGrid[] ObjectsByGridSizeIDForRandomPlacing(MapGridSizeID gridSizeID) {
            return _objectsToSpawnOnGrid.Where(t => t.GridSizeID == gridSizeID &&
                                                    t.CellID.x == -1 && t.CellID.y == -1).ToArray();
        }

        [Button("Add object to spawn on grid")]
        private void AddObjectToSpawnOnGrid() {
            // Passes the grid list so the new entry can clamp its cell against these grids; it
            // starts with WorldObjectID.None and an amount of one.
            _objectsToSpawnOnGrid.Add(new WorldObjectToSpawnOnGrid(World.WorldObjectID.None, ref _gridNets, Vector2Int.one));
        }

        public WorldObjectToSpawn[] POISToSpawnOnIslands => _poisToSpawnOnIslands;

        private void OnValidate() {
            //Actualize grid nets
            foreach (MapGridSizeID item in MapGridSizeID.GetValues(typeof(MapGridSizeID))) {
                // Only enum values from Big upward whose names are not all uppercase get a grid,
                // and each gets only one.
                if (item < MapGridSizeID.Big)
                    continue;
                if (item.ToString().All(Char.IsUpper))
                    continue;
                if (_gridNets.FirstOrDefault(t => t.MapGridSizeID == item) != null) continue;
                // Inserting at the enum's value, not appending, keeps the list index equal to the
                // ID.
                _gridNets.Insert((int)item, new GridNet((int)item));
            }

            // Recomputed on every validation so a changed _worldSize or cell count takes effect.
            foreach (GridNet gridNet in _gridNets) {
                gridNet.UpdateCellSize(_worldSize);
            }

            foreach (WorldObjectToSpawnOnGrid worldObjectToSpawnOnGrid in _objectsToSpawnOnGrid) {
                worldObjectToSpawnOnGrid.UpdateGrids(ref _gridNets);
            }
        }

        [Button("Validate")]
        private void Validate() {
            OnValidate();
        }

        public Vector3 GetCellPositionWithOffset(int xIndex, int yIndex, MapGridSizeID gridSizeID) {
            // Adds a random shift on x and z, bounded by ±_randomPositionOffsetByCellSize times
            // the cell size; with that factor at 0 the result equals the cell centre.
            return GetCellCenterPosition(xIndex, yIndex, gridSizeID) + new Vector3(Randomizer.GetRandom(-_randomPositionOffsetByCellSize, _randomPositionOffsetByCellSize) * _gridNets[(int)gridSizeID].CellSize.x, 0f, 
                Randomizer.GetRandom(-_randomPositionOffsetByCellSize, _randomPositionOffsetByCellSize) * _gridNets[(int)gridSizeID].CellSize.y);
        }

        public Vector3 GetCellCenterPosition(int xIndex, int yIndex, MapGridSizeID gridSizeID) {
            // Example: world 100x60, cells 10x10, cell (0,0) gives x = 10 - 5 - 50 = -45 and z =
            // 30 - (10 - 5) = 25, the top-left cell centre; a higher yIndex moves toward -z.
            return new Vector3((xIndex + 1) * _gridNets[(int) gridSizeID].CellSize.x - _gridNets[(int) gridSizeID].CellSize.x / 2,
                0f, 
                _worldSize.y * 0.5f - ((yIndex + 1) * _gridNets[(int) gridSizeID].CellSize.y - _gridNets[(int) gridSizeID].CellSize.y / 2)) - 
                new Vector3(_worldSize.x * 0.5f,0,0);
        }
    }
}
