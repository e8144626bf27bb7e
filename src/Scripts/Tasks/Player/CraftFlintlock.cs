/*
 * Declares a Task type with the standard constructor and inherits everything else.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftFlintlock : Task
	{
        public CraftFlintlock(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
