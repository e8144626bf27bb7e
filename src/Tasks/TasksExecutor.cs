/*
 * Advances every living worker's current task by the frame's delta time, in registry order,
 * through TaskWorker.DoCurrentTask.
 */
using Sailors;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Tasks
{
    [Serializable]
    public class TasksExecutor
    {
        private WorkersRegistry _workersRegistry;

        public TasksExecutor(WorkersRegistry workersRegistry)
        {
            _workersRegistry = workersRegistry;
        }

        public void DoTasks(float deltaTime)
        {
            // Count is read on each iteration, so workers added or removed during the loop change
            // how far it runs.
            for (int i = 0; i < _workersRegistry.AliveWorkers.Count; i++)
            {
                TaskWorker worker = _workersRegistry.GetWorkerByIterator(i);

                worker.DoCurrentTask(deltaTime);
            }
        }
    }
}
