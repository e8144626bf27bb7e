/*
 * Keeps a flat array of pathfinding nodes laid out on an X/Z lattice, whose size comes from the
 * grid extent and the cell size. It answers whether a square footprint at a given position has no
 * disabled node under it. Neighbour lookup reads the array at x * ZNodesCount + z, so the node
 * counts must match the array, and UpdateXZNodesCount has to run again after the size or the cell
 * size changes. IsAreaClear searches every node for the nearest one, then checks that node and a
 * block of nodes around it.
 */
using NaughtyAttributes;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

namespace EldaTro
{
    [ExecuteAlways]
    public class Grid : MonoBehaviour
    {
        [SerializeField] protected Vector3 _gridSize = new Vector3(10, 5, 10);
        [SerializeField] protected Vector3 _offset = Vector3.zero;
        [SerializeField] protected float _cellSize = 0.3f;

        [SerializeField] protected Node[] _nodes;
        [Space(30)][SerializeField] protected System.Collections.Generic.List<GridNodeResult> _gridNodesResults = new System.Collections.Generic.List<GridNodeResult>();

        [SerializeField, HideInInspector] protected int _xNodesCount;
        [SerializeField, HideInInspector] protected int _zNodesCount;

        public Vector3 GridSize => _gridSize;
        public float CellSize => _cellSize;
        public System.Collections.Generic.List<GridNodeResult> GridNodeResults => _gridNodesResults;
        public Node[] Nodes => _nodes;
        public int XNodesCount => _xNodesCount;
        public int ZNodesCount => _zNodesCount;
        
        protected virtual void Awake() {}

        public void UpdateXZNodesCount()
        {
            // Rounding up gives a partial cell at the far edge its own node: a size of 10 with a
            // cell of 0.3 gives 33.33, which becomes 34 nodes along that axis.
            _xNodesCount = Mathf.CeilToInt(_gridSize.x / _cellSize);
            _zNodesCount = Mathf.CeilToInt(_gridSize.z / _cellSize);
        }

        public bool IsAreaClear(Vector3 localToGridPosition, float squareSideSize, Quaternion rootRotation, bool special = false)
        {
            Node nearestNode = null;
            var nearestDistance = float.MaxValue;

            foreach (var node in Nodes)
            {
                // The node position is flattened onto the XZ plane before it is rotated, so the
                // node's height plays no part in choosing the nearest node.
                var localPosUnprojected = rootRotation *
                                          Vector3.ProjectOnPlane(node.LocalAtGridPosition, Vector3.up);
                var dist = Vector3.Distance(localToGridPosition, localPosUnprojected);
                
                if (dist < nearestDistance)
                {
                    nearestDistance = dist;
                    nearestNode = node;
                }
            }

            if (nearestNode == null)
            {
                Debug.LogError("how?");
                return false;
            }

            if (nearestNode.NodeState == NodeStateID.Disabled) return false;

            // A footprint no wider than one cell is decided by the nearest node alone.
            if (squareSideSize <= _cellSize) return true;

            // The cast truncates, so a side of 1.0 with a cell of 0.3 gives 3 layers and checks a
            // 7x7 block centred on the nearest node, including that node.
            var layersCount = (int) (squareSideSize / _cellSize);

            var neighbours = GetNodeNeighbours(nearestNode, layersCount);

            var found = true;
            foreach (var node in neighbours)
            {
                if (node.NodeState == NodeStateID.Disabled)
                {
                    found = false;
                    break;
                }
            }

            return found;
        }

        public System.Collections.Generic.List<Node> GetNodeNeighbours(Node node, int layersCount = 1)
        {
            var neighbours = new System.Collections.Generic.List<Node>();

            for (int x = -layersCount; x <= layersCount; x++)
            {
                for (int z = -layersCount; z <= layersCount; z++)
                {
                    var xID = node.XGridID + x;
                    var zID = node.ZGridID + z;

                    // Indices outside the lattice are skipped, so blocks near an edge hold fewer
                    // nodes rather than wrapping to the other side.
                    if (xID >= 0 && xID < XNodesCount && zID >= 0 && zID < ZNodesCount)
                    {
                        neighbours.Add(Nodes[xID * ZNodesCount + zID]);
                    }
                }
            }

            return neighbours;
        }
    }
}
