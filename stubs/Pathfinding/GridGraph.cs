// Stand-in for the A* Pathfinding Project (Pathfinding, not served by NuGet here): the grid graph as the game's
// scripts use it (they place it; the game's own code builds and searches its grids).
using UnityEngine;

namespace Pathfinding
{
    public class GridGraph
    {
        public int width;
        public int depth;
        public float nodeSize = 1f;
        public Vector3 center;
        public Vector3 rotation;

        // Moves the graph: its center to the given point, turned by the rotation, with the given node size.
        public void RelocateNodes(Vector3 center, Quaternion rotation, float nodeSize)
        {
            this.center = center;
            this.rotation = rotation.eulerAngles;
            this.nodeSize = nodeSize;
        }
    }
}
