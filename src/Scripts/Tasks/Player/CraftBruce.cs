/*
 * Exists as a named Task type; all of its behavior comes from the base Task.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftBruce : Task
	{
        public CraftBruce(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
