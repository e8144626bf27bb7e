/*
 * Serializable grid layout for one grid size: cell counts come from the inspector, and cell size
 * is derived from the world size.
 */
using System;
using UnityEngine;

namespace WorldMap {
    [Serializable]
    public class GridNet {
        [SerializeField]
        private MapGridSizeID _mapGridSizeID;
        [SerializeField]
        private Vector2Int _cellsCounts;
        [SerializeField]
        private Vector2 _cellSize;

        public MapGridSizeID MapGridSizeID => _mapGridSizeID;

        public Vector2Int CellsCounts => _cellsCounts;

        public Vector2 CellSize => _cellSize;

        public GridNet(int id) {
            _mapGridSizeID = (MapGridSizeID) id;
        }

        public void UpdateCellSize(Vector2 worldSize) {
            // Example: a world of 100x60 with counts of 10x6 gives cells of 10x10.
            _cellSize = new Vector2(worldSize.x / _cellsCounts.x, worldSize.y / _cellsCounts.y);
        }
    }
}
