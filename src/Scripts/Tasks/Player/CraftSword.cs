/*
 * Forwards the subtasks, parameters and workplace to the base Task; nothing is overridden.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{

    public class CraftSword : Task
	{
        public CraftSword(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
