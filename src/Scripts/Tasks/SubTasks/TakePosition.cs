/*
 * Moves a worker into position. After the base finalize, a step with no WhereDoTask object stops
 * there. A TakeFoodPoint step also frees its point, and an assigned worker's animation clip is
 * stopped.
 */
using Interactables;
using Workplaces;

namespace Tasks.SubTasks
{
    public class TakePosition : SubTask
    {
        public TakePosition(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (_subTaskParams.WhereDoTask == InteractableObjectID.None) return;

            if (_subTaskParams.WhereDoTask == InteractableObjectID.TakeFoodPoint)
            {
                ReleaseInteractableObject();
            }

            if (_worker)
            {
                _worker.Sailor.SailorModelRef.AnimatorController.StopAnimationClip();
            }
        }
    }
}
