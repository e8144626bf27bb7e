/*
 * Serializable pair of a local offset and the sub-task ID it serves; as a class, the points and
 * the offset list share one instance.
 */
using Tasks.SubTasks;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Interactables
{
    [System.Serializable]
    public class InteractablePointOffset
    {
        public Vector3 Offset;

        public SubTaskID TaskID;

        public InteractablePointOffset(Vector3 offset, SubTaskID subTaskID)
        {
            Offset = offset;
            TaskID = subTaskID;
        }
    }
}
