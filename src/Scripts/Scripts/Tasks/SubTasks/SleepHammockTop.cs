/*
 * Sleeping task whose result is set to Success as soon as the base start logic has run.
 */
using System.Collections.Generic;

namespace Tasks
{
    public class SleepHammockTop : Task
    {
        public SleepHammockTop(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {
        }

        protected override void OnTaskStart()
        {
            base.OnTaskStart();
            SetTaskResultID(TaskResultID.Success);
        }
    }
}
