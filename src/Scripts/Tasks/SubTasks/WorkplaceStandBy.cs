/*
 * A step with no behaviour of its own; walking, timing and completion all come from SubTask.
 */
using Workplaces;

namespace Tasks.SubTasks
{
    public class WorkplaceStandBy : SubTask
    {
        public WorkplaceStandBy(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }
    }
}
