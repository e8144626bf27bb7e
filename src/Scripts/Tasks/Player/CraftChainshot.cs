/*
 * Forwards its constructor arguments to the base Task and overrides nothing.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftChainshot : Task
	{
        public CraftChainshot(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
