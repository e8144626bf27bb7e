/*
 * Runs A* over a PathfindingManager's grids. The open set is a heap sized to the total node count.
 * Membership is tracked in hash sets, and the costs and parent links live on the nodes themselves.
 * Neighbours are the walkable adjacent cells of the same grid, with diagonals refused when they
 * would cut a blocked corner, plus the exit nodes of any connections leaving the cell. The sets
 * and the neighbour list are reused between calls. The list returned by GetNeighbours stays valid
 * only until the next call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EldaTro
{
    public class PathfindingMultithreading : MonoBehaviour
    {
        private readonly HashSet<Node> _openedNodes = new HashSet<Node>();
        private readonly HashSet<Node> _closedNodes = new HashSet<Node>();
        private readonly List<Node> _neighbours = new List<Node>();

        /// <summary>
        /// A* from start to target over the walkable nodes of the manager's grids and their connections.
        /// Fills the path from start to target, both included.
        /// </summary>
        public bool FindPath(PathfindingManager pathfindingManager, Node start, Node target, List<Node> path)
        {
            // The path is cleared first, so a failed search always leaves it empty.
            path.Clear();

            if (start == null || target == null)
            {
                return false;
            }

            _openedNodes.Clear();
            _closedNodes.Clear();

            // Each node enters the heap at most once, guarded by _openedNodes, so NodesCount
            // bounds its size.
            Heap<Node> openNodes = new Heap<Node>(pathfindingManager.NodesCount);
            Vector3 targetPosition = pathfindingManager.GetLocalPosition(target);

            // Node costs survive from earlier searches. The start is reset here, and the other
            // nodes are reset when first opened, because the isOpened check below ignores stale
            // values.
            start.GCost = 0;
            start.HCost = Vector3.Distance(pathfindingManager.GetLocalPosition(start), targetPosition);
            start.Parent = null;
            openNodes.Add(start);
            _openedNodes.Add(start);

            while (openNodes.Count > 0)
            {
                Node current = openNodes.RemoveFirst();
                _closedNodes.Add(current);

                // Parent links lead from the target back to the start, whose Parent is null.
                // Reversing the list gives the start-to-target order.
                if (current == target)
                {
                    for (Node node = target; node != null; node = node.Parent)
                    {
                        path.Add(node);
                    }

                    path.Reverse();
                    return true;
                }

                Vector3 currentPosition = pathfindingManager.GetLocalPosition(current);

                foreach (Node neighbour in GetNeighbours(pathfindingManager, current))
                {
                    if (_closedNodes.Contains(neighbour))
                    {
                        continue;
                    }

                    Vector3 neighbourPosition = pathfindingManager.GetLocalPosition(neighbour);
                    // Step cost is the straight-line distance between the two nodes in Root space.
                    // Connection exits are priced the same way.
                    float cost = current.GCost + Vector3.Distance(currentPosition, neighbourPosition);
                    bool isOpened = _openedNodes.Contains(neighbour);

                    // Only a strictly cheaper route replaces an open node's parent; an equal cost
                    // keeps the first route found.
                    if (isOpened && cost >= neighbour.GCost)
                    {
                        continue;
                    }

                    neighbour.GCost = cost;
                    neighbour.HCost = Vector3.Distance(neighbourPosition, targetPosition);
                    neighbour.Parent = current;

                    if (isOpened)
                    {
                        // The lowered cost changes the node's priority, so its heap position must
                        // be refreshed.
                        openNodes.UpdateItem(neighbour);
                    }
                    else
                    {
                        openNodes.Add(neighbour);
                        _openedNodes.Add(neighbour);
                    }
                }
            }

            // The open set ran out without reaching the target, for example when the target is on
            // a grid no connection reaches.
            return false;
        }

        private List<Node> GetNeighbours(PathfindingManager pathfindingManager, Node node)
        {
            _neighbours.Clear();
            ShipGrid grid = node.Grid;

            foreach (Node neighbour in grid.GetNodeNeighbours(node))
            {
                if (neighbour == node || !neighbour.IsWalkable)
                {
                    continue;
                }

                // A diagonal step changes both indices, e.g. from (2,3) to (3,4).
                bool isDiagonal = neighbour.XGridID != node.XGridID && neighbour.ZGridID != node.ZGridID;

                // A diagonal step must not cut the corner of a blocked node.
                if (isDiagonal
                    && (!grid.Nodes[neighbour.XGridID * grid.ZNodesCount + node.ZGridID].IsWalkable
                        || !grid.Nodes[node.XGridID * grid.ZNodesCount + neighbour.ZGridID].IsWalkable))
                {
                    continue;
                }

                _neighbours.Add(neighbour);
            }

            List<GridConnection> connections = pathfindingManager.GetConnectionsFrom(node);
            if (connections != null)
            {
                foreach (GridConnection connection in connections)
                {
                    // Exits were chosen as walkable nodes when Init ran, so they skip the
                    // walkability and corner checks.
                    _neighbours.Add(pathfindingManager.GetConnectionExit(connection));
                }
            }

            return _neighbours;
        }
    }
}
