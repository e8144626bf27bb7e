/*
 * Gives the base Task a class of this name with the standard constructor and adds nothing else.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CannonRepair : Task
    {
        public CannonRepair(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
