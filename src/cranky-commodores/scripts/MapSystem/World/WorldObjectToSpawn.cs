/*
 * Serializable spawn entries: a world object ID with an amount, and a grid variant that adds a
 * grid size and a target cell. The grid variant keeps a reference to its owner's grid list, and
 * UpdateGrids clamps its cell against the matching grid. A cell of (-1,-1) means random placement,
 * and any other cell forces the amount to one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using World;

namespace WorldMap {
    [Serializable]
    public class WorldObjectToSpawn {
        [SerializeField]
        protected WorldObjectID worldObjectID;
        [SerializeField]
        protected Vector2Int _amount;
        
        public WorldObjectID WorldObjectID => worldObjectID;

        public Vector2Int Amount => _amount;

        public WorldObjectToSpawn(WorldObjectID id, Vector2Int amount) {
            worldObjectID = id;
            _amount = amount;
        }

        /// <summary>
        /// Hook for subclasses; does nothing here.
        /// </summary>
        protected virtual void OnAmountChanged() { }
    }

    [Serializable]
    public class WorldObjectToSpawnOnGrid : WorldObjectToSpawn {
        [SerializeField]
        private MapGridSizeID _gridSizeID;
        [SerializeField]
        protected Vector2Int _cellID = new(-1, -1);
        [SerializeField, HideInInspector]
        private List<GridNet> _gridsNets;
        public MapGridSizeID GridSizeID => _gridSizeID;

        public Vector2Int CellID => _cellID;

        public WorldObjectToSpawnOnGrid(WorldObjectID id, ref List<GridNet> gridsNets, Vector2Int amount) : base(id, amount) {
            worldObjectID = id;
            // Stores the same list object, so later changes to the owner's list are seen here.
            _gridsNets = gridsNets;
        }

        private void OnCellIDChanged() {
            GridNet net = _gridsNets.Find(t => t.MapGridSizeID == _gridSizeID);

            // If no grid of this size exists, the cell falls back to random placement.
            if (net == null) {
                _cellID = new Vector2Int(-1, -1);

                return;
            }

            // Example: counts of 8x5 turn cell (10,-3) into (7,-1); since x is not negative, the
            // amount is then forced to one.
            _cellID = new Vector2Int(Mathf.Clamp(_cellID.x, -1, net.CellsCounts.x - 1), Mathf.Clamp(_cellID.y, -1, net.CellsCounts.y - 1));

            if (_cellID.x < 0 && _cellID.y < 0) return;
            
            _amount = Vector2Int.one;
        }
        
        protected override void OnAmountChanged() {
            base.OnAmountChanged();

            if (_cellID.x < 0 && _cellID.y < 0) return;
            
            _amount = Vector2Int.one;
        }

        public void UpdateGrids(ref List<GridNet> gridsNets) {
            _gridsNets = gridsNets;
            
            OnCellIDChanged();
        }
    }
}
