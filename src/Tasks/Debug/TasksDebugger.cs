/*
 * Stores the task registry passed to Init and exposes it through a property only this class can
 * set.
 */
using UnityEngine;

namespace Tasks
{
    public class TasksDebugger : MonoBehaviour
    {
        public TasksRegistry TasksRegistry { get; private set; }
        public void Init(TasksRegistry tasksRegistry)
        {
            TasksRegistry = tasksRegistry;
        }
    }
}
