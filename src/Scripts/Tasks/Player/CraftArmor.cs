/*
 * Adds no behavior of its own; it only forwards its constructor arguments to the base Task.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftArmor : Task
	{
        public CraftArmor(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
