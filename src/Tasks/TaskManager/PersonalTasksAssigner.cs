/*
 * Gives each worker a fixed set of permanent personal tasks when the workers registry reports that
 * worker as added. Init must run first. It subscribes to that event and looks up the task manager,
 * and if the manager is missing it logs an error and disables the component. OnDestroy
 * unsubscribes so the registry stops calling into a destroyed object.
 */
using UnityEngine;
using Sailors;
using Ship;

namespace Tasks
{
    public class PersonalTaskAssigner : MonoBehaviour
    {
        [SerializeField] private TaskID[] _personalTasksID;

        private TaskManager _taskManager;
        private WorkersRegistry _workersRegistry;

        public void Init(EntityRefs shipRefs)
        {
            _workersRegistry = shipRefs.Get<WorkersRegistry>();
            _workersRegistry.OnNewWorkerAdded += OnNewWorkerAdded;
            
            _taskManager = shipRefs.Get<TaskManager>();
            if (_taskManager == null)
            {
                Debug.LogError("Can't find TaskManager");
                enabled = false;
                return;
            }
        }

        private void OnDestroy()
        {
            if (_workersRegistry)
            {
                _workersRegistry.OnNewWorkerAdded -= OnNewWorkerAdded;
            }
        }

        private void OnNewWorkerAdded(TaskWorker worker)
        {
            // Runs before the loop, so the configured tasks are added onto a cleared personal list
            // in array order.
            worker.WorkerTaskManager.ClearPersonalTasks();
            foreach (var personalTaskID in _personalTasksID)
            {
                // Each worker gets its own newly created instance per ID, with no workplace
                // attached.
                ITask Task = _taskManager.TryCreateTask(personalTaskID, Workplaces.WorkplaceID.None);
                worker.WorkerTaskManager.AddPersonalPermanentTask(Task);
            }
            
        }
    }
}
