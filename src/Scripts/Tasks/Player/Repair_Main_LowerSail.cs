/*
 * Only forwards the subtasks, parameters and workplace to the base Task constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class Repair_Main_LowerSail : Task
	{
		public Repair_Main_LowerSail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
