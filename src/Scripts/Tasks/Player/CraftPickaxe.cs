/*
 * Adds no behavior; it exists as a named Task type with the standard constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftPickaxe : Task
	{
        public CraftPickaxe(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
