/*
 * Each pass walks the living workers and makes sure the subtasks of their current tasks that need
 * an object get one from the ship's interactable-object registry. A bare subtask is handled
 * directly. In a full task, each subtask marked to search is handled, while in idle tasks the
 * other subtasks reuse the object and point of the first subtask. A subtask is left alone when
 * completed or already possible. Otherwise an object is looked up by location type and subtask ID,
 * or by subtask ID alone, and assigned only if one is found.
 */
using Interactables;
using Sailors;
using Ship;
using Tasks.SubTasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tasks
{
    public class TasksConditionsPerformer
    {
        private TasksRegistry _tasksRegistry;
        private WorkersRegistry _workersRegistry;
        private InteractableObjectsRegistry _interactableObjectsRegistry;

        private SubTaskParams _subTaskParams;
        private IInteractable interactableObject;

        /// <summary>
        /// The interactable registry comes from the ship refs; if it is missing, an error is logged
        /// and construction still completes.
        /// </summary>
        public TasksConditionsPerformer(TasksRegistry tasksRegistry, WorkersRegistry workersRegistry, EntityRefs shipRefs)
        {
            _tasksRegistry = tasksRegistry;
            _workersRegistry = workersRegistry;
            _interactableObjectsRegistry = shipRefs.Get<InteractableObjectsRegistry>();

            if (_interactableObjectsRegistry == null)
            {
                Debug.LogError("Can't find InteractablesObjectHolder");
            }
        }

        public void PerformConditions()
        {
            for (int i = 0; i < _workersRegistry.AliveWorkers.Count; i++)
            {
                TaskWorker taskWorker = _workersRegistry.GetWorkerByIterator(i);

                PerformTaskBasic(taskWorker.CurrentTask);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type; anything else, including null, is ignored.
        /// </summary>
        private void PerformTaskBasic(ITask_Basic taskBasic)
        {
            if (taskBasic is SubTask subTask)
            {
                PerformSubTask(subTask);
            }

            if (taskBasic is Task task)
            {
                PerformTask(task);
            }
        }

        /// <summary>
        /// The parameter subtask list is indexed by the runtime subtask index, so both lists must
        /// line up and the parameters must have at least as many entries.
        /// </summary>
        private void PerformTask(ITask task)
        {
            TaskParams taskParams = (TaskParams) task.TaskParamsBasic;

            for (int i = 0; i < task.SubTasks.Count; i++)
            {
                if (taskParams.SubTasks[i].SearchObject)
                {
                    PerformSubTask((SubTask) task.SubTasks[i]);
                }
                else if (task.TaskParams.TaskType == TaskType.Idle)
                {
                    SubTask subTaskFirst = task.SubTasks[0] as SubTask;

                    (task.SubTasks[i] as SubTask).AssignInteractableObject(subTaskFirst.CurrentInteractableObject, subTaskFirst.CurrentInteractablePoint);
                }
            }
        }

        private void PerformSubTask(SubTask interactionTask)
        {
            if (interactionTask.IsCompleted)
            {
                return;
            }

            _subTaskParams = interactionTask.SubTaskParams;

            if (interactionTask.IsPossible())
            {
                return;
            }

            // Cleared on each call; the field only carries the lookup result to the assignment
            // below.
            interactableObject = null;

            bool hasInteractableObjectType = _subTaskParams.WhereDoTask != InteractableObjectID.None;

            if (interactableObject == null)
            {
                interactableObject = hasInteractableObjectType
                    ? _interactableObjectsRegistry.GetInteractableObjectByType(_subTaskParams.WhereDoTask, _subTaskParams.SubTaskID)
                    : _interactableObjectsRegistry.GetInteractableObjectByActionType(_subTaskParams.SubTaskID);
            }

            if (interactableObject != null)
            {
                interactionTask.AssignInteractableObject(interactableObject);
            }
        }
    }
}
