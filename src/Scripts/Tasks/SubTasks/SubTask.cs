/*
 * Base class for one step of a task that a single worker carries out at a point on an interactable
 * object. DoTask runs every frame. Its first call runs OnSubTaskStart. It then walks the worker
 * toward the point through a MoveTask until WorkerReachedTheObject holds. After that, elapsed time
 * drives Progress from 0 to 1 and OnActionStart runs once. Reaching 1 finalizes the step and fires
 * OnSubtaskFinishedCallback. Init, a worker and an interactable with a point must all be set
 * before DoTask. Subclasses change the start, action, progress and finalize hooks.
 */
using System;
using Interactables;
using JetBrains.Annotations;
using EldaTro;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Tasks.SubTasks
{
    public abstract class SubTask : ISubTask, ITask_Basic
    {
        protected TaskWorker _worker;
        protected SubTaskParams _subTaskParams;

        [CanBeNull] protected IInteractable _currentInteractableObject;
        [CanBeNull] protected InteractablePoint _currentInteractablePoint;

        //Interact params
        protected float interactionTimeElapsed;

        protected MoveTask _moveTask;

        protected bool isSubTaskStarted;
        protected bool actionIsStarted;

        /// <summary>
        /// Seconds of interaction needed for Progress to reach 1, copied from the params.
        /// </summary>
        protected float _interactionDuration;
        protected TaskResultID _taskResultID;

        /// <summary>
        /// prevPos and _freezeCounter detect a worker that stops moving on its way to the point;
        /// see the else branch of DoTask.
        /// </summary>
        protected Vector3 prevPos;
        protected int _freezeCounter;
        protected Transform _root;
        protected PathfindingManager _pathfindingManager;

        #region Properties

        public TaskWorker TaskWorker => _worker;

        public bool AtleastOneGroupHaveWorker => NeedWorker.Value;

        public bool AtleastOneGroupNeedWorker { get; }

        public ITaskParams_Basic TaskParamsBasic => null;
        public SubTaskParams SubTaskParams => _subTaskParams;
        public TaskType TaskType { get; set; }

        public IInteractable CurrentInteractableObject => _currentInteractableObject;
        public InteractablePoint CurrentInteractablePoint => _currentInteractablePoint;
        public bool NeedInteractableObject => _currentInteractableObject == null;

        public virtual bool IsPossible()
        {
            bool needController = NeedInteractableObject;
            if (needController) return false;

            return true;
        }

        public bool IsStarted => isSubTaskStarted;
        public float ProgressWeight { get; }
        public bool IsCompleted => Progress.Value >= 1;
        public TaskResultID TaskResultID => _taskResultID;
        public WorkplaceID WorkplaceID { get; private set; }

        public ReactiveProperty<bool> NeedWorker { get; private set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<float> Progress { get; private set; } = new ReactiveProperty<float>();

        /// <summary>
        /// The callbacks start as empty lambdas, so they can be invoked without a null check.
        /// </summary>
        public Action<ISubTask> OnSubTaskStartedCallback { get; set; } = (a) => { };
        public Action<ISubTask> OnSubtaskFinishedCallback { get; set; } = (a) => { };
        public Action<ISubTask, float> OnSubTaskProgressCallback { get; set; } = (a, b) => { };

        /// <summary>
        /// The point's offset is taken in the object's local space and turned into world space by
        /// TransformPoint. It is then passed through _root.TransformToLocal. Both the object and
        /// the point must be set.
        /// </summary>
        public Vector3 InteractPositionRelativeToRoot =>
            _root.TransformToLocal(_currentInteractableObject.Transform.TransformPoint(_currentInteractablePoint.InteractablePointOffset.Offset));

        /// <summary>
        /// Requires an assigned worker, an assigned object and movement reported complete by the
        /// worker's pathfinding unit.
        /// </summary>
        public virtual bool WorkerReachedTheObject =>
            !NeedWorker.Value
            && !NeedInteractableObject
            && _worker.PathfindingUnit.HasCompleteMovement;

        #endregion

        protected SubTask(SubTaskParams subTaskParams, WorkplaceID workplaceID)
        {
            _subTaskParams = subTaskParams;
            _interactionDuration = _subTaskParams.Duration;
            WorkplaceID = workplaceID;

            NeedWorker.Value = true;

            // Put and TakePosition steps weigh 0.5; every other step weighs 1.
            ProgressWeight = subTaskParams.SubTaskID == SubTaskID.Put || subTaskParams.SubTaskID == SubTaskID.TakePosition
                ? 0.5f
                : 1f;
        }

        /// <summary>
        /// Must run before AssignWorker, because CreateOrUpdateMoveTask hands these same values to
        /// the MoveTask.
        /// </summary>
        public void Init(Transform root, PathfindingManager pathfindingManager)
        {
            _root = root;
            _pathfindingManager = pathfindingManager;
        }

        public virtual void DoTask(float deltaTime)
        {
            if (!isSubTaskStarted)
            {
                OnSubTaskStart();
            }

            if (WorkerReachedTheObject)
            {
                //Begin action with interactable object
                _worker.CurrentSubTask = this;

                // Time counts only while the worker is at the point; walking adds no progress.
                interactionTimeElapsed += deltaTime;

                // Progress is updated before OnActionStart. So when OnActionStart calls Skip, the
                // IsCompleted check below finalizes the step in the same frame.
                OnSubTaskProgress();

                if (!actionIsStarted)
                {
                    OnActionStart();
                }

                if (IsCompleted)
                {
                    OnSubTaskSuccess();
                }
            }
            else
            {
                // Counts frames in which the worker's root-local position equals prevPos. On the
                // tenth such frame, movement is flagged complete, so the interaction can begin
                // where the worker stands.
                if (_root.TransformToLocal(TaskWorker.cachedTransform.position) == prevPos)
                {
                    _freezeCounter += 1;
                    if (_freezeCounter >= 10)
                    {
                        _freezeCounter = 0;

                        TaskWorker.PathfindingUnit.SetIsCompleteMovementFlag();
                    }

                    prevPos = _root.TransformToLocal(TaskWorker.cachedTransform.position);
                }

                // The destination is refreshed every frame from the current point, facing and
                // grid.
                _moveTask.UpdateDestination(InteractPositionRelativeToRoot
                    , GetInteractorDirectionRelativeToRoot(), _currentInteractableObject.GridID);
                _moveTask.DoTask(deltaTime);
            }
        }

        protected Vector3 GetInteractorDirectionRelativeToRoot() =>
            _currentInteractableObject.GetInteractorDirectionRelativeToRoot(_currentInteractablePoint);

        /// <summary>
        /// Clears progress, elapsed time, both flags and the result so the step can run again. The
        /// point is freed only when releaseInteractableObject is true.
        /// </summary>
        public virtual void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            Progress.Value = 0;
            interactionTimeElapsed = 0f;
            isSubTaskStarted = false;
            actionIsStarted = false;
            _taskResultID = TaskResultID.None;

            if (releaseInteractableObject)
            {
                ReleaseInteractableObject();
            }

            if (_worker)
            {
                // Eat, Sleep and Idle tasks keep the worker's movement-complete flag; other task
                // types clear it.
                if (TaskType != TaskType.Eat && TaskType != TaskType.Sleep && TaskType != TaskType.Idle)
                {
                    _worker.Sailor.PathfindingUnit.ResetMovementCompletionFlag();
                }
            }

            SkipTakePositionInteraction();

            _moveTask?.Reset(releaseInteractableObject);
        }

        /// <summary>
        /// Passing null marks the step as needing a worker again. An object known without a point
        /// gets a point occupied for this worker. Always returns true.
        /// </summary>
        public bool AssignWorker(TaskWorker worker)
        {
            _worker = worker;
            NeedWorker.Value = _worker == null;

            CreateOrUpdateMoveTask();

            if (_currentInteractableObject != null && _currentInteractablePoint == null)
            {
                GetInteractablePoint();
            }
            else
            {
                SkipTakePositionInteraction();
            }

            return true;
        }

        /// <summary>
        /// Clears the worker's current step and destroys what it holds. The step then needs a
        /// worker again.
        /// </summary>
        public virtual bool RemoveWorker(TaskWorker worker)
        {
            _moveTask?.RemoveWorker(worker);

            if (_worker)
            {
                _worker.CurrentSubTask = null;
                _worker.Sailor.SailorModelRef.DestroyObjectInHand();
            }

            _worker = null;
            NeedWorker.Value = _worker == null;
            return true;
        }

        public virtual void AssignInteractableObject(IInteractable interactable)
        {
            _currentInteractableObject = interactable;

            // A point is occupied only once a worker exists; otherwise AssignWorker does it later.
            if (!NeedWorker.Value)
            {
                GetInteractablePoint();
            }
        }

        /// <summary>
        /// Uses the given point as is, without occupying it.
        /// </summary>
        public virtual void AssignInteractableObject(IInteractable interactable, InteractablePoint interactablePoint)
        {
            _currentInteractableObject = interactable;
            _currentInteractablePoint = interactablePoint;
        }

        public virtual void GetInteractablePoint()
        {
            _currentInteractablePoint = _currentInteractableObject.OccupyInteractablePoint(_subTaskParams.SubTaskID, _worker);
            SkipTakePositionInteraction();
        }

        public virtual void ReleaseInteractableObject()
        {
            if (_currentInteractableObject == null) return;

            _currentInteractablePoint?.SetFree();
            _currentInteractableObject = null;
            _currentInteractablePoint = null;
        }

        /// <summary>
        /// The next IsCompleted check in DoTask then finalizes the step.
        /// </summary>
        public void Skip()
        {
            Progress.Value = 1;
        }

        /// <summary>
        /// The finished callback still fires through SubTaskFinalize. Progress and elapsed time
        /// remain until Reset.
        /// </summary>
        public virtual void Cancel()
        {
            isSubTaskStarted = false;
            actionIsStarted = false;

            SubTaskFinalize();
        }

        public void SetTaskResultID(TaskResultID taskResultID) => _taskResultID = taskResultID;

        protected void SkipTakePositionInteraction()
        {
            // A TakePosition step whose worker is in place gets the full duration, so the next
            // progress update computes exactly 1.
            if (_subTaskParams.SubTaskID == SubTaskID.TakePosition && WorkerReachedTheObject)
            {
                interactionTimeElapsed = _interactionDuration;
            }
        }

        protected void CreateOrUpdateMoveTask()
        {
            if (_moveTask == null)
            {
                _moveTask = new MoveTask(_worker);
            }
            else
            {
                _moveTask.AssignWorker(_worker);
            }

            _moveTask?.Init(_root, _pathfindingManager);
        }

        protected virtual bool OnActionStart()
        {
            // Marked started before the clip change, so a failed change is not retried each frame;
            // the step is skipped instead.
            actionIsStarted = true;

            //change clips in animator
            if (!ChangeSailorClip())
            {
                Skip();
                return false;
            }

            return true;
        }

        protected virtual void OnSubTaskStart()
        {
            isSubTaskStarted = true;

            if (_worker)
            {
                _worker.Sailor.PathfindingUnit.Stop();
                _worker.Sailor.PathfindingUnit.ResetMovementCompletionFlag();
            }

            // A worker already within 0.1 units of the target is flagged as arrived, so no walk is
            // started.
            if (Vector3.Distance(InteractPositionRelativeToRoot, _root.TransformToLocal(_worker.WorkerPosition)) < 0.1f)
            {
                _worker.PathfindingUnit.SetIsCompleteMovementFlag();
            }

            _worker.PathfindingUnit.OverridenWalkingClip = _subTaskParams.SailorCarryAnimation;
            OnSubTaskStartedCallback.Invoke(this);
        }

        protected virtual void OnSubTaskProgress()
        {
            // For example, 1.5 s into a 3 s step gives 0.5, and 4 s is clamped to 1.
            Progress.Value = Mathf.Clamp(interactionTimeElapsed / _interactionDuration, 0, 1);
            OnSubTaskProgressCallback.Invoke(this, Progress.Value);
        }

        protected virtual void OnSubTaskSuccess()
        {
            SubTaskFinalize();
        }

        /// <summary>
        /// isSubTaskStarted stays set, so OnSubTaskStart does not run again until Reset.
        /// </summary>
        public virtual void SubTaskFinalize()
        {
            if (_worker)
            {
                _worker.CurrentSubTask = null;
            }

            actionIsStarted = false;

            OnSubtaskFinishedCallback.Invoke(this);
        }

        #region Sailor Clips

        /// <summary>
        /// Fails when there is no worker or no action clip. On success it plays the clip and turns
        /// the worker to the object's rotation.
        /// </summary>
        protected virtual bool ChangeSailorClip()
        {
            if (_worker == null)
            {
                return false;
            }

            AnimationClip actionClip = _subTaskParams.SailorActionAnimation;
            if (!actionClip)
            {
                return false;
            }

            _worker.Sailor.SailorModelRef.UpdateActionAnimation(actionClip, false);
            _worker.cachedTransform.rotation = _currentInteractableObject.Transform.rotation;
            return true;
        }

        #endregion
    }
}
