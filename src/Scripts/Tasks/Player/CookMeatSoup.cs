/*
 * Adds nothing beyond the base Task apart from its name and constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class CookMeatSoup : Task
	{
		public CookMeatSoup(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
