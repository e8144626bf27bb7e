/*
 * Flat, index-addressed list of tasks. Adding or removing with a workplace ID other than None also
 * passes the task to that workplace's add or remove step.
 */
using System.Collections.Generic;
using Ship;
using UnityEngine;
using Sailors;
using Tasks.SubTasks;
using Stats;

namespace Tasks
{
    public class TasksRegistry
    {
        private List<ITask> _tasks = new List<ITask>();
        
        public int TasksCount => _tasks.Count;
        
        /// <summary>
        /// The argument is a list position, not a task ID; an out-of-range value throws, and each
        /// removal shifts later tasks down by one.
        /// </summary>
        public ITask GetTask(int id) => _tasks[id];


        public void AddTask(ITask task, Workplaces.WorkplaceID workplaceID = Workplaces.WorkplaceID.None)
        {
            _tasks.Add(task);

            if (workplaceID != Workplaces.WorkplaceID.None)
            {
                AddTaskToWorkplace(task, workplaceID);
            }
        }

        public void RemoveTask(ITask task, Workplaces.WorkplaceID workplaceID = Workplaces.WorkplaceID.None)
        {
            // List.Remove drops only the first matching entry and does nothing when the task is
            // absent.
            _tasks.Remove(task);

            if (workplaceID != Workplaces.WorkplaceID.None)
            {
                RemoveTaskFromWorkPlace(task, workplaceID);
            }

            task = null;
        }

        private void AddTaskToWorkplace(ITask task, Workplaces.WorkplaceID workplaceID)
        {
        }

        private void RemoveTaskFromWorkPlace(ITask task, Workplaces.WorkplaceID workplaceID)
        {
        }
    }
}
