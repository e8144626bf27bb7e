/*
 * Same fields as TaskParams_Basic, but as a ScriptableObject asset. Only the name and description
 * are exposed, both read-only; the technical description has no accessor.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Tasks
{
    public abstract class TaskParams_Basic_OLD : ScriptableObject, ITaskParams_Basic
    {
        [SerializeField, BoxGroup("Data")]
        string _taskName;
        [SerializeField, BoxGroup("Data"), Multiline(5)]
        string _taskDescription;
        [SerializeField, BoxGroup("Data"), Multiline(10)]
        string _taskDescriptionTech;

        public string TaskName => _taskName;
        public string TaskDescription => _taskDescription;
    }
}
