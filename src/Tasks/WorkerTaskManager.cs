/*
 * Per-worker scheduler that decides which task the worker does next. Tasks given from outside go
 * into a queue: GiveTask first drops queued tasks that the new one makes skippable, and it may
 * cancel the current task. When a task completes or the queue is cleared, the next queued task is
 * handed to the worker through SetTask, or a random idle default if the queue is empty. The
 * manager also keeps permanent personal tasks (idle defaults, eat, kill-yourself), a capped
 * history of recent results, and a combat-end bonus for sailors with the InHiding skill.
 */
using Combat.Naval;
using Interactables;
using Stats;
using Sailors;
using System;
using System.Collections.Generic;
using Tasks.SubTasks;
using UniRx;
using UnityEngine;

namespace Tasks
{
    public class WorkerTaskManager : MonoBehaviour
    {
        private TaskWorker _worker;

        /// <summary>
        /// Idle tasks used whenever the queue is empty; GetDefaultTask picks one at random.
        /// </summary>
        private List<ITask> _personalDefaultTasks = new List<ITask>();
        private ITask _killYourselfTask;
        private ITask _eatTask;

        private Queue<ITask> _tasksQueue = new Queue<ITask>();
        private WorkersRegistry _workersRegistry;

        /// <summary>
        /// Recent results, oldest first, capped at LASTTASKQUEUELENGTH entries.
        /// </summary>
        public ReactiveCollection<LastTask> LastTasks { get; private set; } = new ReactiveCollection<LastTask>();

        public static sbyte LASTTASKQUEUELENGTH = 16;

        public void Init(TaskWorker worker, Ship.EntityRefs shipRefs)
        {
            _worker = worker;
            _workersRegistry = shipRefs.Get<WorkersRegistry>();
        }

        /// <summary>
        /// OnDestroy calls Unsubscribe, so the static combat events drop these handlers when the
        /// component goes away.
        /// </summary>
        public void Subscribe()
        {
            CombatHandler.OnCombatStart += OnCombatStart;
            CombatHandler.OnCombatEnd += OnCombatEnd;
        }

        public void Unsubscribe()
        {
            CombatHandler.OnCombatStart -= OnCombatStart;
            CombatHandler.OnCombatEnd -= OnCombatEnd;
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }

        private void OnCombatStart()
        {
        }

        /// <summary>
        /// Gives each worker in the registry who has the InHiding skill 2 Loyalty and 10 Morale.
        /// </summary>
        private void OnCombatEnd()
        {
            foreach (TaskWorker worker in _workersRegistry.AllWorkers)
            {
                SailorStats sailorStats = worker.Sailor.SailorStats;

                if (sailorStats.SkillsAchieved.Contains(SkillID.InHiding))
                {
                    sailorStats.ModifyStatValue(StatID.Loyalty, 2);
                    sailorStats.ModifyStatValue(StatID.Morale, 10);
                }
            }
        }

        /// <summary>
        /// Empties the queue and cancels the current task, then picks the next one, which falls
        /// back to a default idle task. A current task must be set.
        /// </summary>
        public void ClearAllTasks()
        {
            _tasksQueue.Clear();
            _worker.CurrentTask.Cancel();
            GoToTheNextTask();
        }

        /// <summary>
        /// Needs at least one idle personal task added first, because an empty queue falls back to
        /// GetDefaultTask.
        /// </summary>
        public void InitTasksExecution()
        {
            GoToTheNextTask(); // first time we need to init task's queue
        }

        public void SetWorkerFree()
        {
            GoToTheNextTask();
        }

        public void ClearPersonalTasks()
        {
            _personalDefaultTasks.Clear();
        }

        /// <summary>
        /// Binds the task to this worker. Every subtask of a Drink or KillYourself task targets
        /// this sailor's own SailorAsInteractable. Idle tasks join the default pool, and Eat and
        /// KillYourself tasks are also stored for GiveTaskEat and AddKillYourSelfTaskToWorker.
        /// </summary>
        public void AddPersonalPermanentTask(ITask task)
        {
            task.AssignWorker(_worker);

            if (task.TaskParams.TaskID == TaskID.Drink || task.TaskParams.TaskID == TaskID.KillYourself)
            {
                task.SubTasks.ForEach(t => t.AssignInteractableObject(GetComponent<SailorAsInteractable>()));
            }

            if (task.TaskParams.TaskType == TaskType.Idle)
            {
                _personalDefaultTasks.Add(task);
            }

            if (task.TaskParams.TaskID == TaskID.Eat)
            {
                _eatTask = task;
            }

            if (task.TaskParams.TaskID == TaskID.KillYourself)
            {
                _killYourselfTask = task;
            }
        }

        /// <summary>
        /// Rotates the queue once and keeps only the tasks the new one does not make skippable, so
        /// survivors keep their order. It then appends the new task and cancels the current one if
        /// that is skippable too. Example: queue [idle A, work B] with new work task C becomes [B,
        /// C].
        /// </summary>
        public void GiveTask(ITask task)
        {
            if (task == null)
            {
                return;
            }

            int queuedCount = _tasksQueue.Count;

            for (int i = 0; i < queuedCount; i++)
            {
                ITask queuedTask = _tasksQueue.Dequeue();

                if (!IsSkippable(queuedTask, task))
                {
                    _tasksQueue.Enqueue(queuedTask);
                }
            }

            _tasksQueue.Enqueue(task);

            if (IsSkippable(_worker.CurrentTask, task))
            {
                _worker.CurrentTask.Cancel();
            }
        }

        /// <summary>
        /// Rules, checked in order: anything but KillYourself yields to KillYourself; idle yields
        /// to any task that is neither idle nor sleep; sleep yields to anything; standby and
        /// cannon-ready yield to anything other than those two. A null target never yields.
        /// </summary>
        private bool IsSkippable(ITask targetTask, ITask byTask)
        {
            if (targetTask == null)
            {
                return false;
            }

            if (targetTask.TaskParams.TaskID != TaskID.KillYourself && byTask.TaskParams.TaskID == TaskID.KillYourself)
            {
                return true;
            }

            if (targetTask.TaskParams.TaskType == TaskType.Idle 
                && byTask.TaskParams.TaskType != TaskType.Idle 
                && byTask.TaskParams.TaskType != TaskType.Sleep
                )
            {
                return true;
            }

            if (targetTask.TaskParams.TaskType == TaskType.Sleep)
            {
                return true;
            }

            if ((targetTask.TaskParams.TaskID == TaskID.WorkplaceStandBy || targetTask.TaskParams.TaskID == TaskID.CannonReady)
                && byTask.TaskParams.TaskID != TaskID.WorkplaceStandBy && byTask.TaskParams.TaskID != TaskID.CannonReady)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Records the result, dropping the oldest entry when the history count equals the cap (16
        /// by default). A sleep task that was not cancelled is reset with both flags false and
        /// stays with the worker. Every other task moves on to the next one, and idle tasks are
        /// first reset with the first flag true.
        /// </summary>
        public void TaskCompleted(ITask task, TaskResultID taskResultID)
        {
            if (LastTasks.Count == LASTTASKQUEUELENGTH)
            {
                LastTasks.RemoveAt(0);
            }

            LastTasks.Add(new LastTask(task.TaskParams.TaskName, taskResultID));

            if (task.TaskParams.TaskType == TaskType.Idle)
            {
                task.Reset(true, false);
            }

            if (task.TaskParams.TaskType == TaskType.Sleep && task.TaskResultID != TaskResultID.Cancel)
            {
                task.Reset(false, false);
            }
            else
            {
                GoToTheNextTask();
            }
        }

        /// <summary>
        /// Takes from the queue first, then falls back to a random default; the chosen task
        /// replaces the worker's current one without cancelling it.
        /// </summary>
        private void GoToTheNextTask()
        {
            ITask taskToGive = _tasksQueue.Count > 0 ? _tasksQueue.Dequeue() : GetDefaultTask();

            _worker.SetTask(taskToGive);
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so with 3 idle tasks the index is
        /// 0, 1 or 2. At least one idle task must have been added.
        /// </summary>
        private ITask GetDefaultTask()
        {
            List<ITask> personalDefaultTasks = _personalDefaultTasks;
            int index = UnityEngine.Random.Range(0, personalDefaultTasks.Count);
            return personalDefaultTasks[index];
        }

        /// <summary>
        /// Cancels the current task, resets the stored eat task and wires its objects. Subtask 0
        /// gets the shelf, and subtask 2 gets the table first so its chosen point exists for
        /// subtasks 1 and 3 to reuse. The eat task needs four or more subtasks, with 1 to 3 being
        /// SubTask.
        /// </summary>
        public void GiveTaskEat(InteractableObject table, InteractableObject shelf)
        {
            _worker.CurrentTask.Cancel();

            _eatTask.Reset(true, false);

            _eatTask.SubTasks[0].AssignInteractableObject(shelf);

            SubTask subTask1 = _eatTask.SubTasks[1] as SubTask;
            SubTask subTask2 = _eatTask.SubTasks[2] as SubTask;
            SubTask subTask3 = _eatTask.SubTasks[3] as SubTask;
            
            subTask2.AssignInteractableObject(table);
            subTask1.AssignInteractableObject(table, subTask2.CurrentInteractablePoint);
            subTask3.AssignInteractableObject(table, subTask2.CurrentInteractablePoint);

            GiveTask(_eatTask);
        }

        /// <summary>
        /// Queues the kill-yourself task, which cancels any other current task, then advances it
        /// once with a delta time of 1 and removes the worker from its workplace. Does nothing if
        /// no such task was added.
        /// </summary>
        public void AddKillYourSelfTaskToWorker()
        {
            if (_killYourselfTask != null)
            {
                GiveTask(_killYourselfTask);
                _killYourselfTask.DoTask(1);

                if (_worker.CurrentWorkplace.Value != null)
                {
                    _worker.CurrentWorkplace.Value.RemoveWorker(_worker, true);
                }
            }
        }

        /// <summary>
        /// Only idle tasks are replaced, by a fresh random default that may be the same task. Other
        /// impossible tasks stay current and are checked again on the next pass.
        /// </summary>
        public void CantDoTask(ITask task)
        {
            if (task.TaskParams.TaskType == TaskType.Idle)
            {
                _worker.SetTask(GetDefaultTask());
            }
        }
        
        #region LastTak

        /// <summary>
        /// History entry pairing a task's display name with its result.
        /// </summary>
        public class LastTask
        {
            public string TaskName;
            public TaskResultID TaskResultID;

            public LastTask(string taskName, TaskResultID taskResultID)
            {
                TaskName = taskName;
                TaskResultID = taskResultID;
            }
        }

        #endregion
    }
}
