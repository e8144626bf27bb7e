/*
 * Adds no behavior of its own beyond forwarding its constructor arguments to the base Task.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftGrapeshot : Task
	{
        public CraftGrapeshot(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
