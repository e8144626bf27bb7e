/*
 * Adds nothing beyond the base Task apart from its name and constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class CookBiscuit : Task
	{
		public CookBiscuit(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
