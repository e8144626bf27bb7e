/*
 * Sleeping task that sets its result to Success right after the base start logic, so any started
 * sleep counts as succeeded.
 */
using System.Collections.Generic;

namespace Tasks
{
    public class SleepHammockBottom : Task
    {
        public SleepHammockBottom(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {
        }

        protected override void OnTaskStart()
        {
            base.OnTaskStart();
            SetTaskResultID(TaskResultID.Success);
        }
    }
}
