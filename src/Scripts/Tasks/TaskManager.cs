/*
 * Per-ship component that builds tasks from configured params, keeps them in a registry and drives
 * them every frame. Init must run first: it fetches ship services from EntityRefs and creates the
 * registry, the conditions performer and the executor, and Update does nothing until then. Each
 * frame, Update clears every task's per-frame flag, then, unless the game is paused, runs the
 * conditions performer and the executor with the game's delta time. It also fixes a task's result
 * when it starts and takes a dead sailor out of tasks on its own ship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ship;
using Data;
using Stats;
using Sailors;
using Workplaces;
using EldaTro;

namespace Tasks
{
    public class TaskManager : MonoBehaviour
    {
        public bool debugMode;
        
        private TasksConditionsPerformer _tasksConditionsPerformer;
        private TasksExecutor _tasksExecutor;
        private EntityRefs _shipRefs;
        private PathfindingManager _pathfindingManager;
        private WorkersRegistry _workersRegistry;
        private WorkplacesRegistry _workplacesRegistry;
        private PlayerShipStats _playerShipStats;
        private SailorStatsModifier _sailorStatsModifier;
        private Resourcer _resourcer;

        public TasksRegistry TasksRegistry { get; private set; }

        private int _learningOfTheJobBonus = 2;
        private bool _isInitiated;

        /// <summary>
        /// Player stats are fetched only for player ships. The Resourcer is looked up in the scene,
        /// not from the refs.
        /// </summary>
        public void Init(EntityRefs entityRefs)
        {
            _shipRefs = entityRefs;
            _workersRegistry = _shipRefs.Get<WorkersRegistry>();
            _workplacesRegistry = _shipRefs.Get<WorkplacesRegistry>();
            if (_shipRefs is PlayerShipRefs)
            {
                _playerShipStats = _shipRefs.Get<PlayerShipStats>();
            }
            _pathfindingManager = _shipRefs.Get<PathfindingManager>();
            _resourcer = FindObjectOfType<Resourcer>();
            _sailorStatsModifier = _shipRefs.Get<SailorStatsModifier>();
            TasksRegistry = new TasksRegistry();
            _tasksConditionsPerformer = new TasksConditionsPerformer(TasksRegistry, _workersRegistry, _shipRefs);
            _tasksExecutor = new TasksExecutor(_workersRegistry);
            _isInitiated = true;
        }

        private void OnEnable()
        {
            Sailor.OnSailorDead += CleanUpTasksWithSailor;
        }

        private void OnDisable()
        {
            Sailor.OnSailorDead -= CleanUpTasksWithSailor;
        }

        /// <summary>
        /// Returns null when no params match the ID or when the params cannot build the task.
        /// Subtasks are built in params order, which Task relies on to match each subtask to its
        /// group and dependencies.
        /// </summary>
        public ITask TryCreateTask(TaskID taskID, WorkplaceID workplaceID = WorkplaceID.None)
        {
            TaskParams taskParams = _resourcer.TasksCollection.Tasks.FirstOrDefault(t => t.TaskID == taskID);
            if (taskParams == null)
            {
                return null;
            }
            List<ISubTask> subTasks = new List<ISubTask>();
            for (int i = 0; i < taskParams.SubTasks.Count; i++)
            {
                subTasks.Add(taskParams.SubTasks[i].CreateTask(workplaceID));
            }
            ITask task = taskParams.CreateTask(workplaceID, subTasks);
            if (task == null)
            {
                Debug.LogError(string.Format("Can't create task {0}", taskParams));
                return null;
            }
            // The task is initialized before it is registered. Each subtask must derive from
            // SubTask for the type copy below to work.
            task.Init(_shipRefs.XZRotatableRoot, _pathfindingManager);
            task.TaskType = taskParams.TaskType;
            for (int j = 0; j < task.SubTasks.Count; j++)
            {
                (task.SubTasks[j] as SubTasks.SubTask).TaskType = taskParams.TaskType;
            }
            TasksRegistry.AddTask(task, workplaceID);
            // Listeners hear of the task only after it is initialized and registered.
            TaskEvents.TaskCreated(task);
            return task;
        }

        public void TryDestroyTask(ITask task, WorkplaceID workplaceID = WorkplaceID.None)
        {
            TasksRegistry.RemoveTask(task, workplaceID);
        }

        public float GetFailChance(List<TaskWorker> workers, WorkplaceParams workplaceParams)
        {
            // A null or empty list, or one holding a null worker, gives no fail chance.
            if (workers == null || workers.Count == 0 || workers.Any(t => t is null))
            {
                return 0f;
            }
            sbyte diff = CalcDifficultDifference(workers, workplaceParams);
            TaskFailProbabilityID taskFailProbabilityID = GetTaskFailProbabilityID(diff);
            return 0f;
        }

        private sbyte CalcDifficultDifference(List<TaskWorker> workers, WorkplaceParams workplaceParams)
        {
            // Negated workplace difficulty, narrowed to sbyte. Example: difficulty 3 gives -3.
            return (sbyte)(0 - workplaceParams.WorkplaceDifficult);
        }

        public void HandleTaskStarted(ITask task, List<TaskWorker> workers)
        {
            task.SetTaskResultID(GetTaskResult(task, workers));
        }

        private TaskResultID GetTaskResult(ITask task, List<TaskWorker> workers)
        {
            // Zero difficulty, Idle tasks and KillYourself always succeed without a roll.
            if (task.TaskParams.TaskDifficult == 0 || task.TaskParams.TaskType == TaskType.Idle || task.TaskParams.TaskID == TaskID.KillYourself)
            {
                return TaskResultID.Success;
            }
            float failProbability = GetFailChance(workers, _workplacesRegistry.GetWorkplaceByID(task.WorkplaceID).WorkplaceParams);
            // Random.Range over floats includes both ends. Example: a fail chance of 0.25 fails on
            // any roll of 0.25 or less.
            bool success = UnityEngine.Random.Range(0f, 1f) > failProbability;
            return success ? TaskResultID.Success : TaskResultID.Fail;
        }

        /// <summary>
        /// A higher diff maps to a lower band: 2 or more gives None, 1 gives Low, 0 or -1 gives
        /// Medium, and -2 or below gives High.
        /// </summary>
        private TaskFailProbabilityID GetTaskFailProbabilityID(sbyte diff)
        {
            if (diff > 1)
            {
                return TaskFailProbabilityID.None;
            }
            if (diff > 0)
            {
                return TaskFailProbabilityID.Low;
            }
            if (diff > -2)
            {
                return TaskFailProbabilityID.Medium;
            }
            return TaskFailProbabilityID.High;
        }

        public void HandleWorkerTaskFinished(ITask task, TaskWorker worker, TaskResultID taskResultID)
        {
            TaskType taskType = task.TaskParams.TaskType;
        }

        /// <summary>
        /// Ignores sailors of other ships. Otherwise the sailor's worker is removed from every task
        /// holding it, and the tasks are kept.
        /// </summary>
        private void CleanUpTasksWithSailor(Sailor sailor)
        {
            if (sailor.MasterShip != _shipRefs)
            {
                return;
            }
            FindAndRemoveWorkerInTasks(TasksRegistry.TasksCount, TasksRegistry.GetTask, sailor.TaskWorker, false);
        }

        /// <summary>
        /// The count is read once, before the loop. With alsoRemoveTask, the method returns after
        /// the first removed task; without it, every task is checked.
        /// </summary>
        private void FindAndRemoveWorkerInTasks(int count, Func<int, ITask> Getter, TaskWorker worker, bool alsoRemoveTask)
        {
            for (int i = 0; i < count; i++)
            {
                ITask task = Getter(i);
                if (task.Workers.Contains(worker))
                {
                    task.RemoveWorker(worker);
                    if (alsoRemoveTask)
                    {
                        TasksRegistry.RemoveTask(task, WorkplaceID.None);
                        return;
                    }
                }
            }
        }

        private void Update()
        {
            if (!_isInitiated || TasksRegistry == null)
            {
                return;
            }

            // Flags are cleared even while paused, so each task can run once in the next unpaused
            // frame.
            for (int i = 0; i < TasksRegistry.TasksCount; i++)
            {
                TasksRegistry.GetTask(i).WasExecutedInFrame = false;
            }
            if (GameTimeManager.Me.GameIsPaused)
            {
                return;
            }
            _tasksConditionsPerformer.PerformConditions();
            _tasksExecutor.DoTasks(GameTimeManager.Me.DeltaTime);
        }
    }
}
