/*
 * Walks its single worker to a world destination and reports progress as the share of the starting
 * distance already covered. UpdateDestination sets the target, the facing direction and the grid,
 * then clears the started flag. The next DoTask measures the start distance and issues the
 * worker's MoveTo once, and every DoTask recomputes Progress from the current distance. Init must
 * supply the root transform before RemoveWorker runs, because RemoveWorker converts the worker
 * position with it. Most group and interactable members are empty or return fixed values.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tasks
{
    public class MoveTask : ISubTask, ITask_Basic
    {
        public ReactiveProperty<float> Progress { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<bool> NeedWorker { get; } = new ReactiveProperty<bool>();
        private Vector3 _destinationWorld;
        private EldaTro.GridID _gridID;
        private Vector3 _direction;
        private float _startDistance;
        private TaskWorker _worker;
        /// <summary>
        /// Cleared by Reset and UpdateDestination, so the next DoTask measures again and reissues
        /// MoveTo.
        /// </summary>
        private bool isStarted = false;
        private Transform _root;
        private EldaTro.PathfindingManager _pathfindingManager;

        /// <summary>
        /// AssignWorker measures distance here against the default zero destination; Start measures
        /// again once a real target is set.
        /// </summary>
        public MoveTask(TaskWorker worker)
        {
            AssignWorker(worker);
        }

        public void Init(Transform root, EldaTro.PathfindingManager pathfindingManager)
        {
            _root = root;
            _pathfindingManager = pathfindingManager;
        }

        public Workplaces.WorkplaceID WorkplaceID => Workplaces.WorkplaceID.None;
        public TaskResultID TaskResultID { get; protected set; }
        /// <summary>
        /// Reports true in every state, independent of isStarted.
        /// </summary>
        public bool IsStarted => true;

        public bool IsPossible()
        {
            return true;
        }

        /// <summary>
        /// DoTask clamps Progress to 1 at most, so this becomes true exactly when the worker has
        /// covered the start distance.
        /// </summary>
        public bool IsCompleted => Progress.Value >= 1f;
        public ITaskParams_Basic TaskParamsBasic => null;
        public TaskType TaskType { get; set; }

        public void DoTask(float deltaTime)
        {
            if (!isStarted)
            {
                Start();
            }

            // Set again on each call, so the worker keeps this task as its current subtask while
            // it moves.
            _worker.CurrentSubTask = this;

            // Example: a start distance of 10 with 2.5 left gives 1 - 0.25 = 0.75. A start
            // distance of 0 (already at the target) counts as complete instead of dividing by
            // zero.
            Progress.Value = _startDistance > 0f ? Mathf.Clamp(1f - (DistanceToTarget() / _startDistance), 0f, 1f) : 1f;
        }

        /// <summary>
        /// Only clears the started flag; both arguments are ignored.
        /// </summary>
        public void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            isStarted = false;
        }

        public void SetTaskResultID(TaskResultID taskResultID)
        {
            TaskResultID = taskResultID;
        }

        public void Cancel()
        {
            
        }

        public bool RemoveWorker(TaskWorker worker)
        {
            // A worker still in condition is given its own current position, converted to
            // root-local space, with no grid, as its new move target.
            if (_worker && _worker.Sailor.SailorStats.InCondition.Value)
            {
                _worker.MoveTo(_root.TransformToLocal(_worker.WorkerPosition), _direction, EldaTro.GridID.None);
            }
            
            _worker = null;

            return true;
        }

        public bool AssignWorker(TaskWorker worker)
        {
            _worker = worker;
            SetStartDistance();
            
            return true;
        }

        private void Start()
        {
            isStarted = true;
            SetStartDistance();
            
            _worker.MoveTo(_destinationWorld, _direction, _gridID);
        }

        public Interactables.InteractablePoint GetInteractablePoint(int ID)
        {
            return null;
        }
        
        private void SetStartDistance()
        {
            _startDistance = DistanceToTarget();
        }

        public void UpdateDestination(Vector3 destinationWorld, Vector3 interactablePointDirection, EldaTro.GridID gridID)
        {
            _destinationWorld = destinationWorld;
            _direction = interactablePointDirection;
            _gridID = gridID;
            // Resetting here makes the next DoTask restart the move toward the new target and
            // remeasure the start distance.
            Reset(true);
        }

        public void TogglePause()
        {
            
        }

        public void ReleaseAllInteractableObjects()
        {
           
        }

        public void Clear()
        {
            
        }

        /// <summary>
        /// Needs an assigned worker, and uses straight-line distance rather than path length.
        /// </summary>
        private float DistanceToTarget()
        {
            return Vector3.Distance(_worker.WorkerPosition, _destinationWorld);
        }

        #region Group methods

        public TaskWorker TaskWorker { get; }
        public float ProgressWeight { get; }
        /// <summary>
        /// Returns the NeedWorker value rather than keeping a separate flag.
        /// </summary>
        public bool AtleastOneGroupHaveWorker => NeedWorker.Value;
        public bool AtleastOneGroupNeedWorker { get; }

        public bool NeedInteractableObject { get; }

        public void AssignInteractableObject(Interactables.IInteractable interactable)
        {
            
        }

        public void ReleaseInteractableObject()
        {
            
        }

        public void Skip()
        {
            
        }

        public void SubTaskFinalize()
        {
            
        }

        #endregion
    }
}
