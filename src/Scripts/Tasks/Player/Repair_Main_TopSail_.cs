/*
 * Declares a Task type whose behavior comes entirely from the base Task.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class Repair_Main_TopSail : Task
	{
		public Repair_Main_TopSail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
