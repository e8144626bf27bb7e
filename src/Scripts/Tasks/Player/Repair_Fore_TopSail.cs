/*
 * Adds no behavior; exists as a named Task type with the standard constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class Repair_Fore_TopSail : Task
	{
		public Repair_Fore_TopSail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
