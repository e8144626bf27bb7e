// Stand-in for the A* Pathfinding Project (Pathfinding, not served by NuGet here): the grid graph as the game's
// scripts use it (they size it, mark its walkable nodes and place it; the game's own code builds and searches its grids).
using UnityEngine;

namespace Pathfinding
{
    public class GridNode
    {
        public bool Walkable { get; set; } = true;
    }

    public class GridGraph
    {
        public int width;
        public int depth;
        public float nodeSize = 1f;
        public Vector3 center;
        public Vector3 rotation;

        // The nodes row by row: the node at (x, z) is nodes[z * width + x].
        public GridNode[] nodes = new GridNode[0];

        // Sets the grid's size in nodes and the size of one node, and makes its nodes anew (all walkable).
        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width;
            this.depth = depth;
            this.nodeSize = nodeSize;
            nodes = new GridNode[width * depth];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = new GridNode();
            }
        }

        // Moves the graph: its center to the given point, turned by the rotation, with the given node size.
        public void RelocateNodes(Vector3 center, Quaternion rotation, float nodeSize)
        {
            this.center = center;
            this.rotation = rotation.eulerAngles;
            this.nodeSize = nodeSize;
        }
    }
}
