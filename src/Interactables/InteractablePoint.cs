/*
 * One interaction spot for a sub-task, pairing a shared offset entry with the worker that occupies
 * it, or null when free. OccupyPoint overwrites any occupant, so callers must check first.
 */
using Tasks;
using Tasks.SubTasks;
using UnityEngine;

namespace Interactables
{
    public class InteractablePoint
    {
        #region Props

        InteractablePointOffset _interactablePointOffset;
        public InteractablePointOffset InteractablePointOffset => _interactablePointOffset;
        TaskWorker isOccupiedBy;
        public TaskWorker IsOccupiedBy => isOccupiedBy;
        #endregion


        public InteractablePoint(InteractablePointOffset interactablePointOffset)
        {
            _interactablePointOffset = interactablePointOffset;
        }

        public void OccupyPoint(TaskWorker worker)
        {
            isOccupiedBy = worker;
        }

        public void SetFree()
        {
            isOccupiedBy = null;
        }
    }
}
