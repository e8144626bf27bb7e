/*
 * Sail task that sets the able-to-slow flag on failure, ahead of the base fail logic, and
 * otherwise behaves like the base task.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tasks
{
    public class Set_Mizzen_Sail_On : Task
    {
        public Set_Mizzen_Sail_On(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {
        }

        protected override void OnTaskFail()
        {
            _canSlowByFail = true;
            base.OnTaskFail();
        }
    }
}
