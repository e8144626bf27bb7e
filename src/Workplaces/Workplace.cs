/*
 * Runs a ship workplace: turns a queue of task requests into one current task at a time, staffs it
 * from the workers in its fixed slots or parks them in per-slot stand-by tasks, and for craft
 * tasks checks, spends, refunds and produces ship resources. Init must run first, since it
 * resolves references, builds the worker slots and subscribes to request additions. A new request
 * flows through ActualizeCurrentTask and CreateTaskFromRequest into ContinueTaskRequest, which
 * either staffs the task or sends free workers to stand by. Task callbacks then spend resources on
 * start; on finish they repeat the task or destroy it and move to the next request. CurrentTask,
 * WorkersAssigned, WorkersFree and UnavailableResourcesForCurrentTask are the shared state every
 * path reads and updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using GameResources;
using Interactables;
using AlvaNex;
using Ship;
using ShipResources;
using Stats;
using Tasks;
using Tasks.SubTasks;
using UniRx;
using UnityEngine;

namespace Workplaces
{
    public abstract class Workplace : MonoBehaviourCached
    {
        /// <summary>
        /// Per-instance events, raised in AssignWorker and RemoveWorker next to the static ones;
        /// the empty lambdas let them be raised without a null check.
        /// </summary>
        public event Action<Workplace, TaskWorker> OnWorkerAssignedToWorkplaceLocal = (a, b) => { };
        public event Action<Workplace, TaskWorker> OnWorkerRemovedFromWorkplaceLocal = (a, b) => { };
        /// <summary>
        /// Static counterparts fire for every workplace instance, so one listener sees assignments
        /// anywhere without subscribing to each workplace.
        /// </summary>
        public static event Action<Workplace, TaskWorker> OnWorkerAssignedToWorkplace = (a, b) => { };
        public static event Action<Workplace, TaskWorker> OnWorkerRemovedFromWorkplace = (a, b) => { };
        /// <summary>
        /// Maps each missing resource ID to how many units the current craft task lacks; an empty
        /// map lets an unstarted task take workers. Filled by
        /// CheckResourcesAvailabilityForCurrentTask.
        /// </summary>
        public ReactiveDictionary<InteractableObjectID, int> UnavailableResourcesForCurrentTask { get; protected set; } =
            new ReactiveDictionary<InteractableObjectID, int>();

        /// <summary>
        /// Sum over filled slots of each sailor's attribute for this workplace times the spec and
        /// officer multipliers; force-notified on every recompute and read by SpendResources.
        /// </summary>
        public ReactiveProperty<float> SummaryWorkersAttributes { get; protected set; } =
            new ReactiveProperty<float>();

        public ReactiveProperty<ITask> CurrentTask { get; private set; } = new ReactiveProperty<ITask>();
        /// <summary>
        /// Pending requests; the head is always the one being worked on, and CurrentTaskRequest
        /// points to it while a task exists.
        /// </summary>
        public ReactiveCollection<TaskRequest> TaskRequests { get; private set; } = new ReactiveCollection<TaskRequest>();
        public ReactiveProperty<TaskRequest> CurrentTaskRequest { get; private set; } = new ReactiveProperty<TaskRequest>();

        [SerializeField] protected WorkplaceParams _workplaceParams;
        /// <summary>
        /// One stand-by task per worker slot, indexed like WorkersAssigned; created only when
        /// UseStandByTask is set, otherwise null.
        /// </summary>
        protected ITask[] _standByTasks;
        [SerializeField] protected WorkplaceStandByPoint[] _workplaceStandByPoints;
        [SerializeField] protected InteractableObject[] _interactables;

        protected ShipResourcesHolder _shipResources;
        protected Resourcer _resourcer;
        /// <summary>
        /// Definition of the resource the current craft task produces; its ResourcesForCraft list
        /// drives the availability check, spending and refunds. Null when no craft task is current.
        /// </summary>
        protected ResourceInCollection _currentResourceToCraft;

        protected bool _isInitiated;

        /// <summary>
        /// Subscriptions to ship resource amounts for the current craft task; disposed in
        /// DestroyCurrentTask so a finished task stops reacting to stock changes.
        /// </summary>
        protected List<IDisposable> _disposablesTaskResources = new List<IDisposable>();
        /// <summary>
        /// Attribute subscriptions per sailor, keyed by UniqueID, so removing one worker disposes
        /// only that worker's subscriptions.
        /// </summary>
        private Dictionary<ushort, List<IDisposable>> _workersDisposables = new Dictionary<ushort, List<IDisposable>>();
        /// <summary>
        /// Assigned workers not placed on the current task; AddFreeWorker keeps entries unique.
        /// </summary>
        protected ReactiveCollection<TaskWorker> WorkersFree = new ReactiveCollection<TaskWorker>();

        public abstract void ShowGUI();

        public abstract void AddFirstPossibleTask();

        public WorkplaceParams WorkplaceParams => _workplaceParams;

        public int MaxWorkers => _workplaceParams.MaxWorkersCount;

        public SailorAttributeID SailorAttributeID => _workplaceParams.SailorSkillID;

        public TaskManager TaskManager { get; private set; }

        public EntityRefs ShipRefs { get; protected set; }

        public WorkplaceID WorkplaceID => _workplaceParams.WorkplaceID;

        /// <summary>
        /// Fields such as TaskManager, _resourcer and WorkersAssigned stay null until this runs.
        /// Order: resolve references from the parent, merge interactables, create the empty slots,
        /// validate task locations, subscribe to request additions, then build the stand-by tasks.
        /// </summary>
        public virtual void Init()
        {
            // FindObjectOfType searches the whole scene and returns the first active Resourcer it
            // finds.
            _resourcer = FindObjectOfType<Resourcer>();

            ShipRefs = GetComponentInParent<EntityRefs>();
            TaskManager = ShipRefs.Get<TaskManager>();
            _shipResources = ShipRefs.Get<ShipResourcesHolder>();

            // The true argument includes inactive children. Serialized entries come first and
            // child ones are added only if absent, so each appears once; e.g. serialized [A] with
            // children [A, B] gives [A, B].
            InteractableObject[] interactablesChild = GetComponentsInChildren<InteractableObject>(true);
            List<InteractableObject> interactables = new List<InteractableObject>();
            foreach (InteractableObject o in _interactables)
            {
                interactables.Add(o);
            }
            foreach (InteractableObject o in interactablesChild)
            {
                if (!interactables.Contains(o)) interactables.Add(o);
            }
            _interactables = interactables.ToArray();

            
            // Slot count is fixed at MaxWorkersCount; an empty slot is a property holding null,
            // and a worker takes a slot by setting its Value.
            WorkersAssigned = new ReactiveCollection<ReactiveProperty<TaskWorker>>();
            for (int i = 0; i < _workplaceParams.MaxWorkersCount; i++)
            {
                ReactiveProperty<TaskWorker> worker = new ReactiveProperty<TaskWorker>();
                WorkersAssigned.Add(worker);
            }

            CheckWorkPoints();

            // AddTo(this) ties the subscription to this component's lifetime; each added request
            // runs ActualizeCurrentTask.
            TaskRequests.ObserveAdd().Subscribe(_ => OnTaskRequestAdded()).AddTo(this);

            if (_workplaceParams.UseStandByTask)
            {
                _standByTasks = new ITask[_workplaceParams.MaxWorkersCount];
                // Each slot needs its own stand-by point; on a mismatch Init returns before
                // setting _isInitiated, so OnDestroy skips stand-by cleanup.
                if (_workplaceStandByPoints.Length != _standByTasks.Length)
                {
                    Debug.LogError($"Stand by point count != max workers count in {name}");
                    return;
                }

                for (int i = 0; i < _workplaceParams.MaxWorkersCount; i++)
                {
                    _standByTasks[i] = TaskManager.TryCreateTask(StandByTaskID, _workplaceParams.WorkplaceID);
                    // Every subtask of slot i's stand-by task is pointed at stand-by point i.
                    _standByTasks[i].SubTasks.ForEach(t => t.AssignInteractableObject(_workplaceStandByPoints[i]));
                    // A normally finished stand-by task re-sends its workers to stand by, so they
                    // stay there until real work takes them.
                    _standByTasks[i].OnTaskFinishedCallback += OnWorkplaceStandByTaskFinished;
                }
            }

            _isInitiated = true;
        }

        /// <summary>
        /// Subclasses can override this to use another stand-by task type.
        /// </summary>
        protected virtual TaskID StandByTaskID => TaskID.WorkplaceStandBy;

        /// <summary>
        /// Only logs configuration problems: each subtask with a location in each listed task must
        /// find an interactable of that type. A task missing from the collection stops the check,
        /// so later tasks go unchecked.
        /// </summary>
        protected virtual void CheckWorkPoints()
        {
            TaskID[] tasks = _workplaceParams.TasksCollection;
            for (int i = 0; i < tasks.Length; i++)
            {
                TaskID taskID = tasks[i];
                TaskParams taskParams = _resourcer.TasksCollection.Tasks.FirstOrDefault(t => t.TaskID == taskID);
                if (taskParams == null)
                {
                    Debug.LogError($"Can't find task {taskID} in collection");
                    return;
                }

                foreach (SubTaskParams subTaskWrap in taskParams.SubTasks)
                {
                    if (subTaskWrap.WhereDoTask == InteractableObjectID.None) continue;
                    if (_interactables.FirstOrDefault(t => t.InteractableObjectData.InteractableObjectType == subTaskWrap.WhereDoTask) is null)
                    {
                        Debug.LogError($"Task (WhereToDoID) not found in {_workplaceParams.WorkplaceID}");
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // _isInitiated skips this cleanup when Init never ran or returned early.
            if (_isInitiated && _workplaceParams.UseStandByTask && _standByTasks != null)
            {
                for (int i = 0; i < _standByTasks.Length; i++)
                {
                    // Unhooked before destruction so the finish callback can no longer reach this
                    // workplace.
                    _standByTasks[i].OnTaskFinishedCallback -= OnWorkplaceStandByTaskFinished;
                    TaskManager.TryDestroyTask(_standByTasks[i], WorkplaceID.None);
                }
            }
        }

        /// <summary>
        /// Returns null and queues nothing when taskID is None, or when queuing is disallowed and a
        /// request already exists. Adding fires the TaskRequests subscription, so a task may be
        /// created and staffed before this returns.
        /// </summary>
        public virtual TaskRequest AddTaskRequest(TaskID taskID, short repeatTimes = 1)
        {
            if (taskID == TaskID.None) return null;
            if (!_workplaceParams.QueueIsPossible && TaskRequests.Count > 0) return null;

            TaskRequest newTaskRequest = new TaskRequest(taskID, repeatTimes);
            TaskRequests.Add(newTaskRequest);
            return newTaskRequest;
        }

        /// <summary>
        /// Needs an active request; cancels it, then cancels the running task, which refunds craft
        /// resources if it had started.
        /// </summary>
        public virtual void CancelTaskRequest()
        {
            if (CurrentTaskRequest.Value == null || TaskRequests.Count == 0)
            {
                Debug.LogError($"Error when trying to cancel task request in {_workplaceParams.Name}");
                return;
            }

            CurrentTaskRequest.Value.Cancel();
            if (CurrentTask.Value != null) CancelCurrentTask();
        }

        protected virtual void OnTaskRequestAdded()
        {
            ActualizeCurrentTask();
        }

        /// <summary>
        /// Drops the finished request and clears CurrentTaskRequest; ActualizeCurrentTask then
        /// builds a task for the next queued request, if any.
        /// </summary>
        protected virtual void OnTaskRequestCompleted(TaskRequest taskRequest)
        {
            TaskRequests.Remove(taskRequest);
            CurrentTaskRequest.Value = null;
            ActualizeCurrentTask();
        }

        /// <summary>
        /// Refreshes the resource check, then either parks every free worker in stand-by (no
        /// requests, or an unstarted task short of resources) or hands free workers to the
        /// unstarted task. A started task is left as is.
        /// </summary>
        private void ContinueTaskRequest()
        {
            CheckResourcesAvailabilityForCurrentTask();
            if (TaskRequests.Count == 0 || (!CurrentTask.Value.IsStarted && UnavailableResourcesForCurrentTask.Count > 0))
            {
                AllWorkersStandBy();
                return;
            }

            if (!CurrentTask.Value.IsStarted && UnavailableResourcesForCurrentTask.Count == 0)
            {
                AssignAvailableWorkersToCurrentTask();
            }
        }

        /// <summary>
        /// A task is created only when none exists, so a request added while one runs waits in the
        /// queue.
        /// </summary>
        private void ActualizeCurrentTask()
        {
            if (CurrentTask.Value == null && TaskRequests.Count > 0)
            {
                CreateTaskFromRequest();
            }

            ContinueTaskRequest();
        }

        /// <summary>
        /// Always takes the queue head. If creation fails, CurrentTask stays null. Callbacks hooked
        /// here are removed in DestroyCurrentTask. For craft tasks, a change in any ingredient's
        /// stock reruns the check, so a task waiting on resources gets workers once stock suffices.
        /// </summary>
        protected virtual void CreateTaskFromRequest()
        {
            CurrentTaskRequest.Value = TaskRequests[0];

            ITask newTask = TaskManager.TryCreateTask(CurrentTaskRequest.Value.TaskID, _workplaceParams.WorkplaceID);
            if (newTask == null)
            {
                Debug.LogError($"Error in task creating {CurrentTaskRequest.Value.TaskID}");
                return;
            }
            CurrentTask.Value = newTask;
            CurrentTaskRequest.Value.Task.Value = newTask;

            CurrentTask.Value.OnTaskStartedCallback += OnWorkplaceTaskStarted;
            CurrentTask.Value.OnSubtaskFinishedCallback += OnWorkplaceSubTaskFinished;
            CurrentTask.Value.OnTaskFinishedCallback += OnWorkplaceTaskFinished;

            AssignInteractablesToTask(newTask);

            if (CurrentTask.Value.TaskParams.Craft)
            {
                _currentResourceToCraft = _resourcer.ResourcesCollection.Resources.FirstOrDefault(t =>
                    t.InteractableObjectType == CurrentTask.Value.TaskParams.ResourceCraftID);
                foreach (ResourceToUse resourceToUse in _currentResourceToCraft.ResourceOptions.ResourcesForCraft)
                {
                    _shipResources.AvailableResources[resourceToUse.ResourceID].Amount.Subscribe(x =>
                    {
                        CheckResourcesAvailabilityForCurrentTaskAndTryContinueTask();
                    }).AddTo(_disposablesTaskResources);
                }
            }
        }

        /// <summary>
        /// Handler for stock changes: recomputes shortages and staffs the task once it is unstarted
        /// and nothing is missing.
        /// </summary>
        protected void CheckResourcesAvailabilityForCurrentTaskAndTryContinueTask()
        {
            CheckResourcesAvailabilityForCurrentTask();
            if (!CurrentTask.Value.IsStarted && UnavailableResourcesForCurrentTask.Count == 0) AssignAvailableWorkersToCurrentTask();
        }

        /// <summary>
        /// Does nothing without a craft task. A started task with no recorded shortage keeps the
        /// last result. Otherwise the map is rebuilt: each ingredient whose need exceeds stock
        /// records the gap; e.g. need 5, have 2 gives an entry of 3.
        /// </summary>
        protected virtual void CheckResourcesAvailabilityForCurrentTask()
        {
            if (CurrentTask.Value == null || _currentResourceToCraft == null) return;
            if (UnavailableResourcesForCurrentTask.Count == 0 && CurrentTask.Value.IsStarted)
            {
                // tasks already in progress
                return;
            }

            // Cleared first so ingredients that are now sufficient drop out of the map.
            UnavailableResourcesForCurrentTask.Clear();
            foreach (ResourceToUse resourceToUse in _currentResourceToCraft.ResourceOptions.ResourcesForCraft)
            {
                int availableResources = _shipResources.AvailableResources[resourceToUse.ResourceID].Amount.Value;
                int requiredResources = resourceToUse.Amount;
                if (requiredResources > availableResources)
                {
                    int diff = Mathf.Abs(requiredResources - availableResources);
                    if (!UnavailableResourcesForCurrentTask.ContainsKey(resourceToUse.ResourceID))
                    {
                        UnavailableResourcesForCurrentTask.Add(resourceToUse.ResourceID, 0);
                    }
                    UnavailableResourcesForCurrentTask[resourceToUse.ResourceID] = diff;
                }
            }
        }

        /// <summary>
        /// Arguments pass straight to ITask.Reset; OnWorkplaceTaskFinished passes (false, true) to
        /// rerun the task with the same interactables.
        /// </summary>
        protected virtual void ResetCurrentTask(bool releaseInteractables, bool releaseWorkers)
        {
            CurrentTask.Value.Reset(releaseInteractables, releaseWorkers);
        }

        /// <summary>
        /// Returns early with no task, a completed one or an already cancelled one, so a refund
        /// cannot happen twice; the refund is attempted before cancelling.
        /// </summary>
        protected virtual void CancelCurrentTask()
        {
            if (CurrentTask.Value == null || CurrentTask.Value.IsCompleted ||
                CurrentTask.Value.TaskResultID == TaskResultID.Cancel) return;
            TryToGetResourcesBack();
            CurrentTask.Value.Cancel();
        }

        /// <summary>
        /// Runs when a craft task starts. With a summed attribute of at least 2, a random draw
        /// below 0.1 skips spending, about a one-in-ten free craft; otherwise each ingredient's
        /// full amount is taken.
        /// </summary>
        protected virtual void SpendResources()
        {
            if (SummaryWorkersAttributes.Value >= 2 && Randomizer.GetRandom(0f, 1f) < 0.1f) return;
            foreach (ResourceToUse resourceToUse in _currentResourceToCraft.ResourceOptions.ResourcesForCraft)
            {
                _shipResources.TakeResource(resourceToUse.ResourceID, resourceToUse.Amount);
            }
        }

        /// <summary>
        /// Returns each ingredient's full amount, but only for a started craft task, since spending
        /// happens at start.
        /// </summary>
        protected virtual void TryToGetResourcesBack()
        {
            Task task = CurrentTask.Value as Task;
            if (!CurrentTask.Value.TaskParams.Craft || !task.IsStarted) return;
            
            foreach (ResourceToUse resourceToUse in _currentResourceToCraft.ResourceOptions.ResourcesForCraft)
            {
                _shipResources.AddResource(resourceToUse.ResourceID, resourceToUse.Amount);
            }
        }

        /// <summary>
        /// Disposes resource subscriptions, unhooks callbacks, releases interactables and destroys
        /// the task through TaskManager, then clears CurrentTask and the craft resource so the next
        /// request can create a fresh task.
        /// </summary>
        protected virtual void DestroyCurrentTask()
        {
            _disposablesTaskResources.ForEach(t => t.Dispose());
            _disposablesTaskResources.Clear();
            CurrentTask.Value.OnTaskStartedCallback -= OnWorkplaceTaskStarted;
            CurrentTask.Value.OnSubtaskFinishedCallback -= OnWorkplaceSubTaskFinished;
            CurrentTask.Value.OnTaskFinishedCallback -= OnWorkplaceTaskFinished;
            CurrentTask.Value.ReleaseAllInteractableObjects();
            TaskManager.TryDestroyTask(CurrentTask.Value, _workplaceParams.WorkplaceID);
            CurrentTask.Value = null;
            _currentResourceToCraft = null;
        }

        /// <summary>
        /// Spending at start rather than at creation means queued or waiting tasks hold no
        /// resources.
        /// </summary>
        protected virtual void OnWorkplaceTaskStarted(ITask task)
        {
            if (CurrentTask.Value.TaskParams.Craft) SpendResources();
            TaskManager.HandleTaskStarted(task, task.Workers);
        }

        protected virtual void OnWorkplaceSubTaskFinished(ITask task, ISubTask subTask)
        {

        }

        /// <summary>
        /// The bonus uses only the worker in the first slot. Success yields the full amount, any
        /// other non-cancel result half, rounded down by integer division; e.g. CraftAmount 3 with
        /// a matching specialist gives 5 on success, 2 otherwise.
        /// </summary>
        protected virtual void GainResourcesOnTaskComplete()
        {
            if (CurrentTask.Value.TaskResultID == TaskResultID.Cancel) return;
            int resourcesAmountToCraft = BonusOnResourcesCraftInCurrentTask(WorkersAssigned.Count > 0 ? WorkersAssigned[0].Value : null, _currentResourceToCraft.ResourceOptions.CraftAmount);
            _shipResources.AddResource(_currentResourceToCraft.InteractableObjectType, CurrentTask.Value.TaskResultID == TaskResultID.Success ? resourcesAmountToCraft : resourcesAmountToCraft / 2);
        }

        /// <summary>
        /// Order matters: workers rejoin the free list so ContinueTaskRequest can reuse them,
        /// resources are gained before DestroyCurrentTask clears _currentResourceToCraft, and the
        /// request is iterated before IsComplete is read. A repeating request resets and reruns the
        /// task; completion or cancel destroys it and advances the queue, and TaskManager is told
        /// per worker over a copied list.
        /// </summary>
        protected virtual void OnWorkplaceTaskFinished(ITask task, TaskResultID taskResultID)
        {
            for (int i = task.Workers.Count - 1; i >= 0; i--)
            {
                AddFreeWorker(task.Workers[i]);
            }

            if (CurrentTask.Value != null && CurrentTask.Value.TaskParams.Craft) GainResourcesOnTaskComplete();

            // The finished task belongs to the queue head, since tasks are only created from
            // TaskRequests[0].
            TaskRequest taskRequest = TaskRequests[0];
            IterateTaskRequest(taskRequest);

            if (taskResultID != TaskResultID.Cancel) // Continue task
            {
                if (taskRequest.IsInfinite || !taskRequest.IsComplete)
                {
                    ResetCurrentTask(false, true);
                    ContinueTaskRequest();
                    return;
                }
            }

            // Task complete or cancel
            DestroyCurrentTask();
            OnTaskRequestCompleted(taskRequest);
            
            foreach (TaskWorker worker in task.Workers.ToArray())
            {
                TaskManager.HandleWorkerTaskFinished(task, worker, taskResultID);
            }
        }

        /// <summary>
        /// Virtual hook so subclasses can change how one finished run counts toward the request.
        /// </summary>
        protected virtual void IterateTaskRequest(TaskRequest request)
        {
            request.IterateTask();
        }

        /// <summary>
        /// Cancelled stand-by tasks, as in RemoveWorker, are not restarted.
        /// </summary>
        private void OnWorkplaceStandByTaskFinished(ITask task, TaskResultID taskResultID)
        {
            if (taskResultID == TaskResultID.Cancel) return;
            
            for (int i = task.Workers.Count - 1; i >= 0; i--)
            {
                WorkerStandBy(task.Workers[i]);
            }
        }

        /* Workers */

        public ReactiveCollection<ReactiveProperty<TaskWorker>> WorkersAssigned { get; private set; }

        /// <summary>
        /// True if any slot is empty; Unity's bool conversion also counts a destroyed worker as
        /// empty.
        /// </summary>
        public bool NeedWorker()
        {
            for (int i = 0; i < WorkersAssigned.Count; i++)
            {
                if (!WorkersAssigned[i].Value) return true;
            }

            return false;
        }

        /// <summary>
        /// id is a slot index from 0 to MaxWorkersCount - 1.
        /// </summary>
        public ReactiveProperty<TaskWorker> GetWorker(int id)
        {
            return WorkersAssigned[id];
        }

        /// <summary>
        /// With byGUIClick true the worker is expected to already hold a slot; otherwise the first
        /// empty slot is filled, and First throws if none is empty. Always returns true.
        /// </summary>
        public virtual bool AssignWorker(TaskWorker worker, bool byGUIClick = true)
        {
            worker.SetWorkplace(this);
            if (!byGUIClick)
            {
                WorkersAssigned.First(t => t.Value == null).Value = worker;
            }

            OnWorkerAssignedToWorkplaceLocal(this, worker);
            OnWorkerAssignedToWorkplace(this, worker);

            CheckResourcesAvailabilityForCurrentTask();

            OnWorkerAvailable(worker);
            return true;
        }

        /// <summary>
        /// The worker must hold a slot, or First throws. The slot is cleared and listeners notified
        /// before subscriptions and task membership are dropped; last, a WorkplaceStandBy task is
        /// cancelled and the worker leaves any stand-by task.
        /// </summary>
        public bool RemoveWorker(TaskWorker worker, bool byGUIClick = true)
        {
            worker.SetWorkplace(null);
            WorkersAssigned.First(t => t.Value == worker).Value = null;
            
            OnWorkerRemovedFromWorkplaceLocal(this, worker);
            OnWorkerRemovedFromWorkplace(this, worker);

            CheckResourcesAvailabilityForCurrentTask();
            OnWorkerUnavailable(worker);

            if (worker.CurrentTask is Tasks.WorkplaceStandBy)
            {
                worker.CurrentTask.Cancel();
            }

            if (_standByTasks != null && _standByTasks.Length > 0)
            {
                ITask standByTask = _standByTasks.FirstOrDefault(t => t.Workers.Contains(worker));
                standByTask?.RemoveWorker(worker);
            }

            return true;
        }

        /// <summary>
        /// Walks slots from the end, passing byGUIClick false; each call empties its slot.
        /// </summary>
        public void RemoveAllWorkers()
        {
            for (int i = WorkersAssigned.Count - 1; i >= 0; i--)
            {
                if (WorkersAssigned[i].Value) RemoveWorker(WorkersAssigned[i].Value, false);
            }
        }

        /// <summary>
        /// A null worker only recomputes the summary. Existing subscriptions under the same sailor
        /// ID are disposed first, so one sailor never holds two sets. The worker then joins the
        /// free list and either stands by, when no task exists, or may be put on the current task.
        /// </summary>
        protected virtual void OnWorkerAvailable(TaskWorker worker)
        {
            if (worker)
            {
                if (_workersDisposables.ContainsKey(worker.Sailor.UniqueID)) // if sailor after promotion take other slot
                {
                    _workersDisposables[worker.Sailor.UniqueID].ForEach(t => t.Dispose());
                    _workersDisposables.Remove(worker.Sailor.UniqueID);
                }

                _workersDisposables.Add(worker.Sailor.UniqueID, new List<IDisposable>());
                worker.Sailor.SailorAttributes.Fitness.Subscribe(x =>
                {
                    UpdateSummaryWorkersAttribute();
                }).AddTo(_workersDisposables[worker.Sailor.UniqueID]);
                worker.Sailor.SailorAttributes.Combat.Subscribe(x =>
                {
                    UpdateSummaryWorkersAttribute();
                }).AddTo(_workersDisposables[worker.Sailor.UniqueID]);
                worker.Sailor.SailorAttributes.Perception.Subscribe(x =>
                {
                    UpdateSummaryWorkersAttribute();
                }).AddTo(_workersDisposables[worker.Sailor.UniqueID]);
                worker.Sailor.SailorAttributes.Marksmanship.Subscribe(x =>
                {
                    UpdateSummaryWorkersAttribute();
                }).AddTo(_workersDisposables[worker.Sailor.UniqueID]);
                worker.Sailor.SailorStats.SailorSpecializationParams.Subscribe(x =>
                {
                    UpdateSummaryWorkersAttribute();
                }).AddTo(_workersDisposables[worker.Sailor.UniqueID]);
            }

            UpdateSummaryWorkersAttribute();
            if (!worker) return;

            AddFreeWorker(worker);
            if (CurrentTask.Value == null)
            {
                WorkerStandBy(worker);
                return;
            }

            ContinueTaskRequest();
        }

        /// <summary>
        /// A duplicate is logged and not added.
        /// </summary>
        private void AddFreeWorker(TaskWorker worker)
        {
            if (!WorkersFree.Contains(worker))
            {
                WorkersFree.Add(worker);
            }
            else
            {
                Debug.LogError($"Trying to add {worker.Sailor.Name} to free workers in {_workplaceParams.WorkplaceID}, but he is already there");
            }
        }

        private void RemoveFreeWorker(TaskWorker worker)
        {
            if(WorkersFree.Contains(worker)) WorkersFree.Remove(worker);
        }

        /// <summary>
        /// Expects subscriptions recorded for the sailor; the indexer throws KeyNotFoundException
        /// otherwise. A sailor whose InCondition is set is also freed in its own task manager.
        /// </summary>
        protected virtual void OnWorkerUnavailable(TaskWorker worker)
        {
            if (worker)
            {
                _workersDisposables[worker.Sailor.UniqueID].ForEach(t => t.Dispose());
                _workersDisposables.Remove(worker.Sailor.UniqueID);
            }
            UpdateSummaryWorkersAttribute();

            if (!worker) return;
            RemoveFreeWorker(worker);
            RemoveWorkerFromCurrentTask(worker);
            if (worker.Sailor.SailorStats.InCondition.Value) worker.WorkerTaskManager.SetWorkerFree();
        }

        /// <summary>
        /// A task left with no workers after the removal is cancelled, refunding resources if it
        /// had started.
        /// </summary>
        private void RemoveWorkerFromCurrentTask(TaskWorker worker)
        {
            if (CurrentTask.Value == null) return;

            if (CurrentTask.Value.RemoveWorker(worker))
            {
                if (CurrentTask.Value.Workers.Count == 0) CancelCurrentTask();
            }
        }

        private void AllWorkersStandBy()
        {
            for (int i = 0; i < WorkersFree.Count; i++)
            {
                WorkerStandBy(WorkersFree[i]);
            }
        }

        /// <summary>
        /// Uses the stand-by task matching the worker's slot index, so the worker must hold a slot.
        /// Reset(false, true) releases earlier workers but keeps the stand-by point.
        /// </summary>
        protected void WorkerStandBy(TaskWorker worker)
        {
            if (_standByTasks == null)
            {
                Debug.LogError("Trying to send worker to stand by task, but it's not set");
                return;
            }

            int id = -1;
            for (int i = 0; i < WorkersAssigned.Count; i++)
            {
                if (WorkersAssigned[i].Value == worker)
                {
                    id = i;
                    break;
                }
            }
            _standByTasks[id].Reset(false, true);
            _standByTasks[id].AssignWorker(worker);
            SetTaskToWorkerTaskManager(worker, _standByTasks[id]);
        }

        private void SetTaskToWorkerTaskManager(TaskWorker worker, ITask task)
        {
            worker.WorkerTaskManager.GiveTask(task);
        }

        /// <summary>
        /// Walks WorkersFree from the end so removals don't shift unvisited entries, and stops once
        /// no group needs a worker; e.g. three free and two needed assigns the last two, leaving
        /// the first free.
        /// </summary>
        private void AssignAvailableWorkersToCurrentTask()
        {
            if (CurrentTask.Value == null) return;

            for (int i = WorkersFree.Count - 1; i >= 0; i--)
            {
                if (!CurrentTask.Value.AtleastOneGroupNeedWorker) break;
                CurrentTask.Value.AssignWorker(WorkersFree[i]);
                SetTaskToWorkerTaskManager(WorkersFree[i], CurrentTask.Value);
                RemoveFreeWorker(WorkersFree[i]);
            }
        }

        /// <summary>
        /// Example: workers with attribute 3 and 4 and both multipliers at 1 give 7; empty slots
        /// add 0.
        /// </summary>
        protected virtual void UpdateSummaryWorkersAttribute()
        {
            float summaryWorkersAttribute = 0f;
            for (int i = 0; i < WorkersAssigned.Count; i++)
            {
                summaryWorkersAttribute += WorkersAssigned[i].Value
                    ? WorkersAssigned[i].Value.Sailor.SailorAttributes.GetAtrribute(SailorAttributeID) *
                      SpecBonusSkillMultiplier(WorkersAssigned[i].Value) *
                      OfficerSkillMultiplier
                    : 0;
            }

            SummaryWorkersAttributes.SetValueAndForceNotify(summaryWorkersAttribute);
        }

        /// <summary>
        /// Subclass hook; the base returns 1, so the summary is a plain attribute sum.
        /// </summary>
        protected virtual float SpecBonusSkillMultiplier(TaskWorker worker)
        {
            return 1;
        }

        protected virtual int OfficerSkillMultiplier => 1;

        /* Container logic */

        protected virtual void AssignInteractablesToTask(ITask task)
        {
            for (int i = 0; i < task.TaskParams.SubTasks.Count; i++)
            {
                SubTaskParams subTaskParams = task.TaskParams.SubTasks[i];
                InteractableObject interactableObject = _interactables.FirstOrDefault(t =>
                    t.InteractableObjectData.InteractableObjectType == subTaskParams.WhereDoTask);
                task.SubTasks[i].AssignInteractableObject(interactableObject);
            }
        }

        /*
         * TasksCollector methods
         */

        public virtual TaskID GetFirstPossibleTask()
        {
            return TaskID.None;
        }

        public virtual bool TaskIsNeeded(TaskID taskID)
        {
            return true;
        }
        
        /// <summary>
        /// In the base, any task counts as possible once at least one slot holds a worker; taskID
        /// is ignored.
        /// </summary>
        public virtual bool TaskIsPossible(TaskID taskID)
        {
            bool valid = false;
            for (int i = 0; i < WorkersAssigned.Count; i++)
            {
                if (WorkersAssigned[i].Value)
                {
                    valid = true;
                    break;
                }
            }
            return valid;
        }

        /// <summary>
        /// index is ignored; every label is the workplace name.
        /// </summary>
        public string GetLabel(int index)
        {
            return _workplaceParams.Name;
        }

        /// <summary>
        /// Returns 1 when there is no current task and the base amount when there is no worker.
        /// </summary>
        private int BonusOnResourcesCraftInCurrentTask(TaskWorker taskWorker, int baseAmount)
        {
            if (CurrentTask.Value == null) return 1;
            if (!taskWorker) return baseAmount;
            return BonusOnResourcesCraft(taskWorker, _workplaceParams.SailorSpecializationID, baseAmount);
        }

        /// <summary>
        /// A sailor with the matching specialization gets 1.5 times the amount, rounded up: base 3
        /// gives 5 and base 4 gives 6. taskWorker must be non-null.
        /// </summary>
        public static int BonusOnResourcesCraft(TaskWorker taskWorker, SailorSpecializationID specializationID, int baseAmount)
        {
            if (taskWorker.Sailor.SailorStats.SailorSpecializationParams.Value != null && taskWorker.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID == specializationID) return Mathf.CeilToInt(baseAmount * 1.5f);
            return baseAmount;
        }
    }
}
