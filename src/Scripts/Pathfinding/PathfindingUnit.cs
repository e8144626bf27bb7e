/*
 * Moves a unit along a node path over ship grids, in the local space of the manager's Root.
 * SetPath takes the nearest walkable nodes to the unit and the destination, has
 * PathfindingMultithreading fill _path, and switches to Moving. Each ProcessMoving call then
 * spends one frame's step across waypoints, changing grids as nodes are reached and handing
 * special connections to a coroutine. Init must run first, since positions are measured against
 * Root. HasCompleteMovement is raised on arrival and cleared by SetPath and
 * StandOnNearestWalkableNode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EldaTro
{
    public class PathfindingUnit : MonoBehaviour
    {
        private PathfindingManager _pathfindingManager;
        private PathfindingMultithreading _pathfindingMultithreading;
        private SailorAnimatorController _animatorController;

        /// <summary>
        /// Index 0 is the start node, so walking begins at index 1; _pathIndex is the next node to
        /// reach.
        /// </summary>
        private readonly List<Node> _path = new List<Node>();
        private int _pathIndex;
        private Vector3 _destination;
        private Vector3 _direction;
        private ShipGrid _destinationGrid;
        private State _state = State.Stationary;
        private Coroutine _connectionRoutine;

        public ShipGrid CurrentGrid { get; set; }
        public MovementTypeSO CurrentMovementType { get; set; }
        public AnimationClip OverridenWalkingClip { get; set; }
        public bool HasCompleteMovement { get; private set; }

        private Transform Root => _pathfindingManager.Root;

        private AnimationClip WalkingClip => OverridenWalkingClip ? OverridenWalkingClip : CurrentMovementType.MovementClip;

        /// <summary>
        /// Reads and writes the transform in Root's space, so a path stays valid while the root
        /// moves or turns.
        /// </summary>
        private Vector3 LocalPosition
        {
            get => Root.InverseTransformPoint(transform.position);
            set => transform.position = Root.TransformPoint(value);
        }

        public void Init(PathfindingManager pathfindingManager, PathfindingMultithreading pathfindingMultithreading)
        {
            _pathfindingManager = pathfindingManager;
            _pathfindingMultithreading = pathfindingMultithreading;
            _animatorController = GetComponentInChildren<SailorAnimatorController>();
        }

        /// <summary>
        /// Starts walking to the destination (relative to the root) on the grid, to face the direction there.
        /// Returns false if there is no path to it.
        /// </summary>
        public bool SetPath(Vector3 destination, Vector3 direction, GridID gridID)
        {
            ShipGrid destinationGrid = gridID == GridID.None ? CurrentGrid : _pathfindingManager.GetGrid(gridID);

            // A repeat request for the same grid and destination, while walking there or after
            // arriving, only updates the facing and keeps the current path.
            bool isGoingThere = _state != State.Stationary || HasCompleteMovement;
            if (isGoingThere && destinationGrid == _destinationGrid && destination == _destination)
            {
                _direction = direction;
                return true;
            }

            // Any walk or connection coroutine stops first, and the completion flag is cleared
            // even if no path is found.
            Stop();
            HasCompleteMovement = false;

            if (!destinationGrid)
            {
                return false;
            }

            Node start = _pathfindingManager.GetNearestWalkableNode(CurrentGrid, LocalPosition);
            Node target = _pathfindingManager.GetNearestWalkableNode(destinationGrid, destination);

            if (!_pathfindingMultithreading.FindPath(_pathfindingManager, start, target, _path))
            {
                return false;
            }

            _destination = destination;
            _direction = direction;
            _destinationGrid = destinationGrid;
            _pathIndex = 1;
            _state = State.Moving;
            PlayClip(WalkingClip);

            return true;
        }

        public void ProcessMoving()
        {
            if (_state != State.Moving)
            {
                return;
            }

            // For example, speed 2 and delta 0.5 give a step of 1, which can pass several close
            // waypoints in one call.
            float step = CurrentMovementType.Speed * GameTimeManager.Me.DeltaTime;

            while (step > 0f && _state == State.Moving)
            {
                // After the last node, the final waypoint is the exact destination rather than a
                // node position.
                Vector3 waypoint = _destination;

                if (_pathIndex < _path.Count)
                {
                    Node next = _path[_pathIndex];
                    waypoint = _pathfindingManager.GetLocalPosition(next);

                    // A special connection between the previous and next node hands movement to
                    // the coroutine; the rest of this frame's step is dropped.
                    if (next.Grid != CurrentGrid)
                    {
                        GridConnection connection = _pathfindingManager.GetConnectionBetween(_path[_pathIndex - 1], next);

                        if (connection.SpecialMovement)
                        {
                            _connectionRoutine = StartCoroutine(MoveThroughConnection(connection, waypoint));
                            return;
                        }
                    }
                }

                Vector3 position = LocalPosition;
                float distance = Vector3.Distance(position, waypoint);

                if (distance > step)
                {
                    LookAlong(waypoint - position);
                    LocalPosition = Vector3.MoveTowards(position, waypoint, step);
                    return;
                }

                // The leftover step carries on: a step of 1 with 0.4 to go leaves 0.6 for the next
                // waypoint.
                LocalPosition = waypoint;
                step -= distance;
                OnWaypointReached();
            }
        }

        public void SetIsCompleteMovementFlag() => HasCompleteMovement = true;

        public void ResetMovementCompletionFlag() => HasCompleteMovement = false;

        /// <summary>
        /// The idle clip plays only if the unit was moving; HasCompleteMovement is left as it is.
        /// </summary>
        public void Stop()
        {
            if (_connectionRoutine != null)
            {
                StopCoroutine(_connectionRoutine);
                _connectionRoutine = null;
            }

            if (_state != State.Stationary)
            {
                PlayClip(CurrentMovementType ? CurrentMovementType.IdleClip : null);
            }

            _path.Clear();
            _state = State.Stationary;
        }

        /// <summary>
        /// Only a unit in the middle of a connection is reset to stationary, with no clip change
        /// and no move.
        /// </summary>
        public void KillAllCoroutines()
        {
            StopAllCoroutines();
            _connectionRoutine = null;

            if (_state == State.MovingThroughConnection)
            {
                _path.Clear();
                _state = State.Stationary;
            }
        }

        /// <summary>
        /// Puts the unit back to standing on the nearest walkable node of its current grid.
        /// </summary>
        public void StandOnNearestWalkableNode()
        {
            Stop();
            HasCompleteMovement = false;

            Node node = _pathfindingManager.GetNearestWalkableNode(CurrentGrid, LocalPosition);
            if (node != null)
            {
                LocalPosition = _pathfindingManager.GetLocalPosition(node);
            }
        }

        private void OnWaypointReached()
        {
            // A node on the path was reached: switch to its grid if it differs and aim at the next
            // index. Past the last node, the next waypoint is _destination itself.
            if (_pathIndex < _path.Count)
            {
                CrossToGridOf(_path[_pathIndex]);
                _pathIndex++;
                return;
            }

            // Arrival: face the requested direction, go idle and raise the completion flag.
            _path.Clear();
            _state = State.Stationary;
            LookAlong(_direction);
            PlayClip(CurrentMovementType.IdleClip);
            HasCompleteMovement = true;
        }

        private void CrossToGridOf(Node node)
        {
            if (node.Grid == CurrentGrid)
            {
                return;
            }

            CurrentGrid = node.Grid;
            // The new grid's movement type sets the speed and clips from the next step on.
            CurrentMovementType = CurrentGrid.GetMovementTypeSO(this);
            PlayClip(WalkingClip);
        }

        private IEnumerator MoveThroughConnection(GridConnection connection, Vector3 exitPosition)
        {
            // Waits MoveAnimWaitTime on the game clock, then puts the unit at the exit node with
            // the connection's rotation relative to Root. It counts that node as reached, so the
            // grid switch happens there, and walking resumes on the next ProcessMoving.
            _state = State.MovingThroughConnection;
            PlayClip(connection.AnimationClip);

            float elapsed = 0f;
            while (elapsed < connection.MoveAnimWaitTime)
            {
                elapsed += GameTimeManager.Me.DeltaTime;
                yield return null;
            }

            LocalPosition = exitPosition;
            transform.rotation = Root.rotation * Quaternion.Euler(connection.RotationOnClipEnd);

            _connectionRoutine = null;
            _state = State.Moving;
            OnWaypointReached();
        }

        private void LookAlong(Vector3 localDirection)
        {
            // The vertical part is dropped so the unit only turns about the up axis; near-zero
            // directions, such as a waypoint straight above, keep the current rotation.
            Vector3 flatDirection = Vector3.ProjectOnPlane(localDirection, Vector3.up);
            if (flatDirection.sqrMagnitude < 0.0001f)
            {
                return;
            }

            transform.rotation = Quaternion.LookRotation(Root.TransformDirection(flatDirection), Root.up);
        }

        private void PlayClip(AnimationClip clip)
        {
            // Nothing plays before Init has found an animator controller, or when the clip is
            // null.
            if (_animatorController && clip)
            {
                _animatorController.ChangeAnimationClip(clip);
            }
        }
    }
}
