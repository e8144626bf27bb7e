/*
 * Adds nothing beyond the base Task apart from its name and the standard constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class Rotate_Mizzen_Sail_Center : Task
	{
		public Rotate_Mizzen_Sail_Center(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
