/*
 * Declares a Task type with the standard constructor; the base Task supplies every step.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{

	public class CraftMusket : Task
	{
        public CraftMusket(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
