using System.Collections.Generic;

namespace Tasks
{
    public class WorkplaceStandBy : Task
    {
        public WorkplaceStandBy(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {
        }

        protected override void OnTaskStart()
        {
            base.OnTaskStart();
            // The result is marked Success as soon as the base start finishes.
            SetTaskResultID(TaskResultID.Success);
        }
    }
}
