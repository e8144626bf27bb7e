/*
 * Indexes a ship's grids and the connections between them for the A* search in
 * PathfindingMultithreading. Init must run first. It links every node back to its grid, counts the
 * nodes for sizing the search heap, and maps each connection to an entry node on its source grid
 * and an exit node on its target grid. During a search, GetConnectionsFrom and GetConnectionExit
 * turn those connections into extra neighbours. All positions are compared in Root's local space
 * so nodes on different grids can be measured against each other.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EldaTro
{
    public class PathfindingManager : MonoBehaviour
    {
        private readonly Dictionary<Node, List<GridConnection>> _connectionsFromNode = new Dictionary<Node, List<GridConnection>>();
        private readonly Dictionary<GridConnection, Node> _connectionsExits = new Dictionary<GridConnection, Node>();

        public List<ShipGrid> Grids { get; private set; } = new List<ShipGrid>();
        public Transform Root { get; private set; }
        public int NodesCount { get; private set; }

        /// <summary>
        /// Rebuilds all state. Call it again whenever the grids or connections change, since the
        /// maps are cleared and refilled.
        /// </summary>
        public void Init(List<ShipGrid> grids, Transform root)
        {
            Grids = grids;
            Root = root;
            NodesCount = 0;

            foreach (ShipGrid grid in Grids)
            {
                foreach (Node node in grid.Nodes)
                {
                    // Node.Grid is not serialized, so it is restored here after loading.
                    node.Grid = grid;
                }

                NodesCount += grid.Nodes.Length;
            }

            _connectionsFromNode.Clear();
            _connectionsExits.Clear();

            // Connections may sit under Root or under a grid, or both when the grids are children
            // of Root. Distinct keeps each one once, so the Add on the exits map cannot meet a
            // duplicate key.
            IEnumerable<GridConnection> connections = Root.GetComponentsInChildren<GridConnection>(true)
                .Concat(Grids.SelectMany(t => t.GetComponentsInChildren<GridConnection>(true)))
                .Distinct();

            foreach (GridConnection connection in connections)
            {
                AddConnection(connection);
            }
        }

        /// <summary>
        /// Returns null when no grid has the ID.
        /// </summary>
        public ShipGrid GetGrid(GridID gridID) => Grids.Find(t => t.GridID == gridID);

        /// <summary>
        /// Grid-local position goes to world space and then into Root's space, so distances stay
        /// consistent across grids.
        /// </summary>
        public Vector3 GetLocalPosition(Node node) =>
            Root.InverseTransformPoint(node.Grid.transform.TransformPoint(node.LocalAtGridPosition));

        /// <summary>
        /// Linear scan over the grid's nodes. Ties keep the first node found. It returns null when
        /// the grid has no walkable node.
        /// </summary>
        public Node GetNearestWalkableNode(ShipGrid grid, Vector3 localPosition)
        {
            Node nearestNode = null;
            float nearestDistance = float.MaxValue;

            foreach (Node node in grid.Nodes)
            {
                if (!node.IsWalkable)
                {
                    continue;
                }

                float distance = Vector3.Distance(localPosition, GetLocalPosition(node));
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestNode = node;
                }
            }

            return nearestNode;
        }

        /// <summary>
        /// Returns null rather than an empty list for a node with no outgoing connections.
        /// </summary>
        public List<GridConnection> GetConnectionsFrom(Node node) =>
            _connectionsFromNode.TryGetValue(node, out List<GridConnection> connections) ? connections : null;

        /// <summary>
        /// Throws for a connection that AddConnection skipped.
        /// </summary>
        public Node GetConnectionExit(GridConnection connection) => _connectionsExits[connection];

        public GridConnection GetConnectionBetween(Node from, Node to)
        {
            List<GridConnection> connections = GetConnectionsFrom(from);

            return connections?.Find(t => _connectionsExits[t] == to);
        }

        private void AddConnection(GridConnection connection)
        {
            // Grids set on the component take precedence; the IDs are looked up only for missing
            // ones.
            if (!connection.Source)
            {
                connection.Source = GetGrid(connection.SourceID);
            }

            if (!connection.Target)
            {
                connection.Target = GetGrid(connection.TargetID);
            }

            if (!connection.Source || !connection.Target)
            {
                Debug.LogError($"Connection {connection.name} has no grid {connection.SourceID} or {connection.TargetID}");
                return;
            }

            // A connection with a related connection lands at that partner's position; otherwise
            // entry and exit are sought around the same point.
            Transform exitPoint = connection.relatedConnection ? connection.relatedConnection.transform : connection.transform;

            Node entry = GetNearestWalkableNode(connection.Source, Root.InverseTransformPoint(connection.transform.position));
            Node exit = GetNearestWalkableNode(connection.Target, Root.InverseTransformPoint(exitPoint.position));

            // A grid without walkable nodes leaves the connection unregistered, so it never
            // appears as a neighbour.
            if (entry == null || exit == null)
            {
                return;
            }

            if (!_connectionsFromNode.TryGetValue(entry, out List<GridConnection> connections))
            {
                connections = new List<GridConnection>();
                _connectionsFromNode.Add(entry, connections);
            }

            connections.Add(connection);
            _connectionsExits.Add(connection, exit);
        }
    }
}
