/*
 * Raises the lot animation event only when the base action start succeeded, so a step skipped for
 * lack of a clip raises nothing.
 */
using Workplaces;

namespace Tasks.SubTasks
{
    public class ThrowLot : SubTask
    {
        public ThrowLot(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        protected override bool OnActionStart()
        {
            if (!base.OnActionStart()) return false;

            TaskEvents.SetLotAnim();
            return true;
        }
    }
}
