/*
 * Pathfinding cell of a ShipGrid. It keeps serialized grid data plus per-search A* state, and
 * sorts itself so the cheapest candidate wins.
 */
using System;
using UnityEngine;

namespace EldaTro
{
    [Serializable]
    public class Node : IHeapItem<Node>
    {
        public Vector3 LocalAtGridPosition;
        public NodeStateID NodeState;
        public int XGridID;
        public int ZGridID;

        /// <summary>
        /// These links and costs are not serialized. PathfindingManager.Init restores Grid, and
        /// each FindPath overwrites the costs.
        /// </summary>
        [NonSerialized] internal ShipGrid Grid;
        [NonSerialized] internal Node Parent;
        [NonSerialized] internal float GCost;
        [NonSerialized] internal float HCost;

        public bool IsWalkable => NodeState == NodeStateID.Enabled;

        public int HeapIndex { get; set; }

        /// <summary>
        /// Negating the result makes the lower GCost+HCost compare as greater; on a tie, the lower
        /// HCost wins.
        /// </summary>
        public int CompareTo(Node other)
        {
            int compare = (GCost + HCost).CompareTo(other.GCost + other.HCost);

            if (compare == 0)
            {
                compare = HCost.CompareTo(other.HCost);
            }

            return -compare;
        }
    }
}
