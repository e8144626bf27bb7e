/*
 * Adds nothing beyond the base Task apart from its name and standard constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class Paddle_Mizzen_Sail : Task
	{
		public Paddle_Mizzen_Sail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
