/*
 * Runs one multi-step job made of subtasks that are split into groups, with one worker per group.
 * AssignWorker and RemoveWorker bind workers to groups, keeping _workersByGroups, NeedWorker and
 * the two group flags in step, and pass each worker on to every subtask of its group. DoTask runs
 * at most once per frame: it starts the task on its first run, advances each subtask whose
 * dependencies are done, and recomputes Progress as the mean of the counted subtasks. The task
 * finishes when all subtasks are done or the result is Cancel. The result is fixed in advance
 * through SetTaskResultID, and finishing leads into success or fail hooks that subclasses may
 * override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using EldaTro;
using Tasks.SubTasks;

namespace Tasks
{
    public abstract class Task : ITask, ITask_Basic
    {
        private TaskParams _taskParams;
        /// <summary>
        /// Index-aligned with _taskParams.SubTasks: group and dependency lookups read the params at
        /// index i and act on _subTasks[i].
        /// </summary>
        private List<ISubTask> _subTasks;
        /// <summary>
        /// Subset used for Progress. TakePosition, TakeTablePosition, TakeFoodPoint and Take steps
        /// are left out, so they add nothing to the mean.
        /// </summary>
        private ISubTask[] _subTasksForProgressCalculation;

        /// <summary>
        /// Holds each assigned worker once. In the map below, a null value means that group still
        /// needs a worker.
        /// </summary>
        private List<TaskWorker> _workers = new List<TaskWorker>();
        //GroupID to Worker
        private Dictionary<TaskGroupID, TaskWorker> _workersByGroups = new Dictionary<TaskGroupID, TaskWorker>();
        protected TaskWorker _workerToFailApply;

        private bool _isStarted;
        /// <summary>
        /// Counts subtasks that finished inside DoTask. When it reaches the subtask count, the task
        /// finishes. Reset sets it back to zero.
        /// </summary>
        private int _completedSubTasks;

        /// <summary>
        /// The callbacks default to empty lambdas, so they can be invoked without null checks.
        /// </summary>
        public System.Action<ITask> OnTaskStartedCallback { get; set; } = (a) => { };
        public System.Action<ITask, ISubTask> OnSubtaskFinishedCallback { get; set; } = (a, b) => { };
        public System.Action<ITask, TaskResultID> OnTaskFinishedCallback { get; set; } = (a, b) => { };
        public System.Action<ITask, float> OnTaskProgressCallback { get; set; } = (a, b) => { };

        public ReactiveProperty<bool> NeedWorker { get; private set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<float> Progress { get; private set; } = new ReactiveProperty<float>();
        private float _prevProgress;

        protected float _failDuration;
        protected float _failProgress;
        protected float _failMoraleDamage = 1f;
        protected const float _failActionSpeedFactor = .7f;
        protected bool _canSlowByFail;
        protected bool _canDamageByFail;
        protected AnimationClip _failAnimation;
        /// <summary>
        /// The outcome is decided before the work runs, and None means it is not decided yet.
        /// IsPossible, DoTask and OnTaskFinished all branch on it.
        /// </summary>
        protected TaskResultID _taskResultIDPreCalculated;

        public TaskParams TaskParams => _taskParams;
        public ITaskParams_Basic TaskParamsBasic => _taskParams;
        public TaskType TaskType { get; set; }
        public Workplaces.WorkplaceID WorkplaceID { get; private set; }

        public List<ISubTask> SubTasks => _subTasks;
        public List<TaskWorker> Workers => _workers;

        public bool AtleastOneGroupHaveWorker { get; protected set; } = false;
        public bool AtleastOneGroupNeedWorker { get; protected set; } = true;
        public bool IsStarted => _isStarted;
        public bool IsCompleted => Progress.Value >= 1f;
        /// <summary>
        /// Set by DoTask and cleared each frame by TaskManager.Update, so a task reached twice in
        /// one frame runs only once.
        /// </summary>
        public bool WasExecutedInFrame { get; set; }
        public TaskResultID TaskResultID => _taskResultIDPreCalculated;

        private Transform _root;

        /// <summary>
        /// Makes one null entry per distinct group in the params, so every group starts out needing
        /// a worker. Example: groups A, A, B give two entries, and NeedWorker stays true until two
        /// workers are assigned.
        /// </summary>
        protected Task(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID)
        {
            _subTasks = subTasks;
            foreach (var v in taskParams.SubTasks.GroupBy(t => t.GroupID))
            {
                _workersByGroups.Add(v.Key, null);
            }
            AtleastOneGroupNeedWorker = true;
            _taskParams = taskParams;
            WorkplaceID = workplaceID;
            _subTasksForProgressCalculation = _subTasks.Where(t => !(t is TakePosition) && !(t is TakeTablePosition) && !(t is Interactables.TakeFoodPoint) && !(t is Take)).ToArray();
            NeedWorker.Value = true;
        }

        /// <summary>
        /// Must run before DoTask. Each subtask gets the root and the pathfinder.
        /// </summary>
        public virtual void Init(Transform root, PathfindingManager pathfindingManager)
        {
            _root = root;
            _subTasks.ForEach(t => t.Init(root, pathfindingManager));
        }

        /// <summary>
        /// True if a result is already set, or if some unfinished subtask has all its flagged
        /// dependencies completed and reports itself possible. IsSubTaskCompleted checks the
        /// dependencies of the subtask, not the subtask itself.
        /// </summary>
        public bool IsPossible()
        {
            if (_taskResultIDPreCalculated != TaskResultID.None)
            {
                return true;
            }

            foreach (var v in _subTasks)
            {
                if (v.IsCompleted == false)
                {
                    if (IsSubTaskCompleted(v))
                    {
                        if (v.IsPossible())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Mean of the counted subtasks' progress. Example: three counted subtasks at 1, 0.5 and 0
        /// give 0.5.
        /// </summary>
        private float CalcProgress()
        {
            float sum = 0;
            for (int i = 0; i < _subTasksForProgressCalculation.Length; i++)
            {
                sum += _subTasksForProgressCalculation[i].Progress.Value;
            }
            return sum / _subTasksForProgressCalculation.Length;
        }

        public void DoTask(float deltaTime)
        {
            if (WasExecutedInFrame)
            {
                return;
            }

            // Subclasses may rescale time here before any subtask sees it.
            deltaTime = CalculateDeltaTime(deltaTime);
            WasExecutedInFrame = true;
            if (!_isStarted)
            {
                OnTaskStart();
            }

            for (int i = 0; i < _subTasks.Count; i++)
            {
                ISubTask v = _subTasks[i];
                // Only unfinished subtasks that already have their worker run. A subtask still
                // waiting for a worker is skipped this frame.
                if (!v.IsCompleted && !v.NeedWorker.Value)
                {
                    if (v.IsPossible())
                    {
                        // Dependency gate: every subtask flagged in this subtask's dependency list
                        // must already be completed.
                        if (IsSubTaskCompleted(i))
                        {
                            v.DoTask(deltaTime);
                            if (v.IsCompleted)
                            {
                                // The completion is counted at once. OnSubTaskFinished may also
                                // move the group's worker to another group while the loop is still
                                // running.
                                OnSubTaskFinished(v);
                            }
                        }
                    }
                }
            }

            Progress.Value = CalcProgress();
            // The callback fires only on a change larger than 1e-7, so a stalled task raises no
            // event each frame.
            if (Math.Abs(_prevProgress - Progress.Value) > 1e-07f)
            {
                _prevProgress = Progress.Value;
                OnTaskProgress();
            }
            // With Cancel, the base OnTaskFinished matches neither branch, so finalizing comes
            // from Cancel() itself or from an override.
            if (_completedSubTasks >= _subTasks.Count || _taskResultIDPreCalculated == TaskResultID.Cancel)
            {
                OnTaskFinished();
            }
        }

        protected virtual float CalculateDeltaTime(float deltaTime)
        {
            return deltaTime;
        }

        /// <summary>
        /// Returns the task to its unstarted state and restores a null slot for any group that
        /// OnSubTaskFinished dropped from the map. Existing assignments are kept unless
        /// releaseWorkers is true, and the flags are then recomputed.
        /// </summary>
        public void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            _isStarted = false;
            Progress.Value = 0f;
            _completedSubTasks = 0;
            _taskResultIDPreCalculated = TaskResultID.None;
            foreach (var groupID in _taskParams.SubTasks.Select(t => t.GroupID).Distinct())
            {
                if (!_workersByGroups.ContainsKey(groupID))
                {
                    _workersByGroups.Add(groupID, null);
                }
            }
            _subTasks.ForEach(t => t.Reset(releaseInteractableObject, releaseWorkers));
            // The loop runs backwards because RemoveWorker removes entries from _workers.
            for (int i = _workers.Count - 1; i >= 0; i--)
            {
                if (releaseWorkers)
                {
                    RemoveWorker(_workers[i]);
                }
            }
            NeedWorker.Value = _workersByGroups.Any(t => t.Value == null);
            AtleastOneGroupHaveWorker = _workersByGroups.Any(t => t.Value != null);
            AtleastOneGroupNeedWorker = _workersByGroups.Any(t => t.Value == null);
        }

        /// <summary>
        /// Gives the worker the first group with no worker and passes it to every subtask of that
        /// group. Returns false when the worker is already present or when no group is free; the
        /// second case logs the current workers.
        /// </summary>
        public bool AssignWorker(TaskWorker worker)
        {
            if (_workers.Contains(worker))
            {
                return false;
            }
            _workers.Add(worker);

            TaskGroupID taskGroupIDWithoutWorker = GetFirstTaskGroupWithoutWorker();
            if (taskGroupIDWithoutWorker != TaskGroupID.None)
            {
                _workersByGroups[taskGroupIDWithoutWorker] = worker;
            }
            else
            {
                Debug.LogError(string.Format("Can't find task group to assign {0} in task {1}", worker, _taskParams.TaskName));
                _workers.ForEach(t => Debug.LogError(t.name));
                return false;
            }

            NeedWorker.Value = _workersByGroups.Any(t => t.Value == null);
            AtleastOneGroupHaveWorker = _workersByGroups.Any(t => t.Value != null);
            AtleastOneGroupNeedWorker = _workersByGroups.Any(t => t.Value == null);
            AssignWorkerToSubtasksWithGroup(taskGroupIDWithoutWorker, worker);
            return true;
        }

        /// <summary>
        /// Returns None when every group has a worker or when the map is empty.
        /// </summary>
        private TaskGroupID GetFirstTaskGroupWithoutWorker()
        {
            foreach (var v in _workersByGroups)
            {
                if (v.Value == null)
                {
                    return v.Key;
                }
            }
            return TaskGroupID.None;
        }

        /// <summary>
        /// Relies on params and subtasks sharing list positions.
        /// </summary>
        private void AssignWorkerToSubtasksWithGroup(TaskGroupID groupID, TaskWorker worker)
        {
            for (int i = 0; i < _taskParams.SubTasks.Count; i++)
            {
                if (_taskParams.SubTasks[i].GroupID == groupID)
                {
                    _subTasks[i].AssignWorker(worker);
                }
            }
        }

        private void RemoveWorkerFromSubtasksWithGroup(TaskGroupID groupID, TaskWorker worker)
        {
            for (int i = 0; i < _taskParams.SubTasks.Count; i++)
            {
                if (_taskParams.SubTasks[i].GroupID == groupID)
                {
                    _subTasks[i].RemoveWorker(worker);
                }
            }
        }

        /// <summary>
        /// Clears the worker's group slot and removes the worker from that group's subtasks.
        /// Returns false if the worker is not assigned, or if no group slot holds it (this case is
        /// logged).
        /// </summary>
        public virtual bool RemoveWorker(TaskWorker worker)
        {
            if (_workers.Contains(worker) == false)
            {
                return false;
            }
            _workers.Remove(worker);
            TaskGroupID groupID = TaskGroupID.None;

            foreach (var v in _workersByGroups)
            {
                if (v.Value == worker)
                {
                    _workersByGroups[v.Key] = null;
                    groupID = v.Key;
                    // The loop must stop right after writing to the map it is enumerating.
                    break;
                }
            }

            if (groupID == TaskGroupID.None)
            {
                Debug.LogError(string.Format("Can't find task group to remove {0}", worker));
                _workers.ForEach(t => Debug.LogError(t.name));
                return false;
            }

            RemoveWorkerFromSubtasksWithGroup(groupID, worker);

            NeedWorker.Value = _workersByGroups.Any(t => t.Value == null);
            AtleastOneGroupHaveWorker = _workersByGroups.Any(t => t.Value != null);
            AtleastOneGroupNeedWorker = _workersByGroups.Any(t => t.Value == null);
            return true;
        }

        /// <summary>
        /// Sets Cancel on the task and on every unfinished subtask, cancels those subtasks, then
        /// finalizes at once so each worker is told of the Cancel result.
        /// </summary>
        public virtual void Cancel()
        {
            SetTaskResultID(TaskResultID.Cancel);
            _subTasks.ForEach(t =>
            {
                if(!t.IsCompleted)
                {
                    t.Cancel();
                }
            });
            TaskFinalize();
        }

        /// <summary>
        /// If this was the last open subtask in its group and another unfinished subtask still
        /// waits for a worker, the group is dropped from the map and its worker moves to the first
        /// free group. Example: groups A and B, one worker on A; when A's last subtask ends while B
        /// waits, A's entry goes and the worker takes B.
        /// </summary>
        private void OnSubTaskFinished(ISubTask subTask)
        {
            _completedSubTasks++;
            int subTaskID = _subTasks.IndexOf(subTask);
            TaskGroupID subTaskGroupID = _taskParams.SubTasks[subTaskID].GroupID;
            bool groupHasUnfinishedSubTask = false;
            for (int i = 0; i < _subTasks.Count; i++)
            {
                if (subTaskID != i)
                {
                    if (subTaskGroupID == _taskParams.SubTasks[i].GroupID)
                    {
                        if (!_subTasks[i].IsCompleted)
                        {
                            groupHasUnfinishedSubTask = true;
                            break;
                        }
                    }
                }
            }

            if (!groupHasUnfinishedSubTask)
            {
                bool anySubTaskNeedsWorker = _subTasks.Any(t => !t.IsCompleted && t.NeedWorker.Value);
                if (anySubTaskNeedsWorker)
                {
                    // Removing the entry, rather than setting it to null, keeps the group from
                    // being picked as free again. Reset puts it back.
                    _workersByGroups.Remove(subTaskGroupID);
                    TaskWorker worker = subTask.TaskWorker;
                    RemoveWorkerFromSubtasksWithGroup(subTaskGroupID, worker);
                    TaskGroupID freeTaskGroupID = GetFirstTaskGroupWithoutWorker();
                    if (freeTaskGroupID != TaskGroupID.None)
                    {
                        _workersByGroups[freeTaskGroupID] = worker;
                        AssignWorkerToSubtasksWithGroup(freeTaskGroupID, worker);
                    }
                    AtleastOneGroupHaveWorker = _workersByGroups.Any(t => t.Value != null);
                    AtleastOneGroupNeedWorker = _workersByGroups.Any(t => t.Value == null);
                }
            }

            OnSubtaskFinishedCallback(this, subTask);
        }

        /// <summary>
        /// Entry i set to true means subtask i must be completed. Returns true when no flagged
        /// dependency is still open, including when the list is empty.
        /// </summary>
        private bool IsSubTaskCompleted(int subTaskID)
        {
            for (int i = 0; i < _taskParams.SubTasks[subTaskID].TaskDependencies.Dependencies.Count; i++)
            {
                if (_taskParams.SubTasks[subTaskID].TaskDependencies.Dependencies[i] && !_subTasks[i].IsCompleted)
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsSubTaskCompleted(ISubTask subTask)
        {
            return IsSubTaskCompleted(_subTasks.IndexOf(subTask));
        }

        protected virtual void OnTaskStart()
        {
            _isStarted = true;
            OnTaskStartedCallback(this);
        }

        public void ReleaseAllInteractableObjects()
        {
            _subTasks.ForEach(t => t.ReleaseInteractableObject());
        }

        protected virtual void OnTaskProgress()
        {
            OnTaskProgressCallback(this, Progress.Value);
        }

        /// <summary>
        /// On Fail, the base only marks open subtasks as failed; TaskFinalize waits for
        /// OnFailFinalize.
        /// </summary>
        protected virtual void OnTaskFinished()
        {
            if (_taskResultIDPreCalculated == TaskResultID.Success)
            {
                OnTaskSuccess();
            }
            if (_taskResultIDPreCalculated == TaskResultID.Fail)
            {
                OnTaskFail();
            }
        }

        /// <summary>
        /// Also pushes the result to every unfinished subtask, so they end with the same outcome.
        /// </summary>
        public void SetTaskResultID(TaskResultID taskResultID)
        {
            _taskResultIDPreCalculated = taskResultID;
            _subTasks.ForEach(t =>
            {
                if (!t.IsCompleted)
                {
                    t.SetTaskResultID(taskResultID);
                }
            });
        }

        protected virtual void OnTaskSuccess()
        {
            TaskFinalize();
        }

        protected virtual void OnTaskFail()
        {
            CommonFail();
        }

        protected virtual void CommonFail()
        {
            _subTasks.ForEach(t =>
            {
                if (!t.IsCompleted)
                {
                    t.SetTaskResultID(TaskResultID.Fail);
                }
            });
        }

        protected virtual void OnFailFinalize()
        {
            TaskFinalize();
        }

        /// <summary>
        /// The result and the worker list are copied first, so the loop reads a fixed list even if
        /// handlers change _workers or the result.
        /// </summary>
        protected virtual void TaskFinalize()
        {
            TaskResultID taskResultIDCopy = _taskResultIDPreCalculated;
            var workersCopy = new List<TaskWorker>(_workers);
            OnTaskFinishedCallback(this, taskResultIDCopy);
            for (int i = 0; i < workersCopy.Count; i++)
            {
                workersCopy[i].WorkerTaskManager.TaskCompleted(this, taskResultIDCopy);
            }
            _isStarted = false;
        }

        /// <summary>
        /// Uses the same position lookup as OnSubTaskFinished; the subtask must belong to this
        /// task.
        /// </summary>
        public TaskGroupID GetGroupIdBySubTask(ISubTask subTask)
        {
            int subTaskID = _subTasks.IndexOf(subTask);
            TaskGroupID subTaskGroupID = _taskParams.SubTasks[subTaskID].GroupID;
            return subTaskGroupID;
        }
    }
}
