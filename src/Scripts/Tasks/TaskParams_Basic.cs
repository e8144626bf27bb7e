/*
 * Abstract serializable base holding a name, a description and a technical description, all edited
 * in the "Data" box. Only the name and description are exposed, both read-only.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using Interactables;
using Sailors;
using Tasks.SubTasks;
using Workplaces;

namespace Tasks
{
    public abstract class TaskParams_Basic : ITaskParams_Basic
    {
        [SerializeField, BoxGroup("Data")]
        protected string _taskName;
        [SerializeField, BoxGroup("Data"), Multiline(5)]
        string _taskDescription;
        [SerializeField, BoxGroup("Data"), Multiline(10)]
        string _taskDescriptionTech;

        public string TaskName => _taskName;
        public string TaskDescription => _taskDescription;
    }
}
