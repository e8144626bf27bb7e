/*
 * Forwards the subtasks, parameters and workplace unchanged to the base Task constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftAxeHandle : Task
	{
        public CraftAxeHandle(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
