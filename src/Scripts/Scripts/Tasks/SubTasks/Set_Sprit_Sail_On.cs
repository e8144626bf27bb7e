/*
 * Sail task that flags a failure as able to slow, setting the flag ahead of the base fail
 * handling.
 */
using System.Collections.Generic;

namespace Tasks
{
    public class Set_Sprit_Sail_On : Task
    {
        public Set_Sprit_Sail_On(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {
        }

        protected override void OnTaskFail()
        {
            _canSlowByFail = true;
            base.OnTaskFail();
        }
    }
}
