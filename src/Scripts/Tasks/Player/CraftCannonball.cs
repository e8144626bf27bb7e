/*
 * Adds no behavior; only the standard three-argument constructor is passed through to the base.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftCannonball : Task
	{
        public CraftCannonball(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
