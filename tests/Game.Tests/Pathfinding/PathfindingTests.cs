/*
 * Checks that a sailor's pathfinding unit walks around disabled deck nodes and reports a target it
 * cannot reach. For each test, SailorOnDeck builds a bare scene: a 3x3 ShipGrid filled from
 * serialized data, a PathfindingManager and PathfindingMultithreading on the ship, a
 * GameTimeManager if none exists, and the unit on a sailor object under the ship. The tests then
 * drive the unit by hand, calling EngineLoop.Frame and ProcessMoving once per step.
 */
using System;
using System.Collections.Generic;
using EldaTro;
using UnityEngine;
using Xunit;

namespace Game.Tests.Pathfinding
{
    public class PathfindingTests
    {
        /// <summary>
        /// JsonUtility matches fields by name, so these names must equal ShipGrid's serialized
        /// fields; a field that matches none is ignored, and the grid keeps its own value for it.
        /// </summary>
        [Serializable]
        private class SavedGrid
        {
            public GridID _gridID = GridID.MainDeck;
            /// <summary>
            /// A size of 3 over cells of 1 gives the 3 nodes per axis counted below.
            /// </summary>
            public Vector3 _gridSize = new Vector3(3, 1, 3);
            public float _cellSize = 1f;
            public int _xNodesCount = 3;
            public int _zNodesCount = 3;
            public Node[] _nodes;
        }

        // A 3x3 deck of 1 m nodes, as the ship prefab stores it, with the given nodes disabled.
        private static PathfindingUnit SailorOnDeck(Vector3 start, params Vector2Int[] blocked)
        {
            var nodes = new List<Node>();
            // x is the outer loop, so the node at (x, z) sits at index x * 3 + z.
            for (int x = 0; x < 3; x++)
            {
                for (int z = 0; z < 3; z++)
                {
                    nodes.Add(new Node
                    {
                        LocalAtGridPosition = new Vector3(x, 0, z),
                        NodeState = Array.IndexOf(blocked, new Vector2Int(x, z)) >= 0 ? NodeStateID.Disabled : NodeStateID.Enabled,
                        XGridID = x,
                        ZGridID = z
                    });
                }
            }

            var ship = new GameObject("Ship");
            var deck = new GameObject("MainDeck");
            deck.transform.SetParent(ship.transform);
            ShipGrid grid = deck.AddComponent<ShipGrid>();
            // Written to JSON and read back onto the component, the grid is filled the way stored
            // serialized data would fill it.
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(new SavedGrid { _nodes = nodes.ToArray() }), grid);

            var manager = ship.AddComponent<PathfindingManager>();
            var multithreading = ship.AddComponent<PathfindingMultithreading>();
            manager.Init(new List<ShipGrid> { grid }, ship.transform);

            // Created only when none exists, so later tests reuse the first one.
            if (!GameTimeManager.Me)
            {
                new GameObject("GameTime").AddComponent<GameTimeManager>();
            }

            var sailor = new GameObject("Sailor");
            sailor.transform.SetParent(ship.transform);
            sailor.transform.position = start;
            var unit = sailor.AddComponent<PathfindingUnit>();
            unit.Init(manager, multithreading);
            unit.CurrentGrid = grid;
            unit.CurrentMovementType = ScriptableObject.CreateInstance<MovementTypeSO>();
            return unit;
        }

        [Fact]
        public void SailorWalksAroundABlockedNodeToHisTarget()
        {
            // From (0,1) to (2,1), the straight line crosses the disabled centre node at (1,1).
            PathfindingUnit unit = SailorOnDeck(new Vector3(0, 0, 1), new Vector2Int(1, 1));
            var blocked = new Vector3(1, 0, 1);
            float closestToBlocked = float.MaxValue;

            Assert.True(unit.SetPath(new Vector3(2, 0, 1), Vector3.forward, GridID.MainDeck));
            for (int frame = 0; frame < 300 && !unit.HasCompleteMovement; frame++)
            {
                EngineLoop.Frame();
                unit.ProcessMoving();
                closestToBlocked = Mathf.Min(closestToBlocked, Vector3.Distance(unit.transform.position, blocked));
            }

            Assert.True(unit.HasCompleteMovement);
            Assert.True(Vector3.Distance(unit.transform.position, new Vector3(2, 0, 1)) < 0.001f);
            // A detour through (1,0) or (1,2) keeps at least about 0.7 m from the centre, so a
            // distance under 0.5 means the sailor cut through the blocked node.
            Assert.True(closestToBlocked > 0.5f, $"came {closestToBlocked} m near the blocked node");
        }

        [Fact]
        public void TargetBehindAWallOfBlockedNodesIsReportedUnreachable()
        {
            // The disabled column x = 1 cuts the left side of the deck off from the right, so no
            // path exists.
            PathfindingUnit unit = SailorOnDeck(new Vector3(0, 0, 1), new Vector2Int(1, 0), new Vector2Int(1, 1), new Vector2Int(1, 2));

            Assert.False(unit.SetPath(new Vector3(2, 0, 1), Vector3.forward, GridID.MainDeck));
            for (int frame = 0; frame < 30; frame++)
            {
                EngineLoop.Frame();
                unit.ProcessMoving();
            }

            Assert.False(unit.HasCompleteMovement);
            // After 30 steps the sailor still stands exactly where he started.
            Assert.Equal(new Vector3(0, 0, 1), unit.transform.position);
        }
    }
}
