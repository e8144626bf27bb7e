/*
 * Forwards its constructor arguments to the base Task and overrides none of its members.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CraftMusketHandle : Task
	{
        public CraftMusketHandle(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
