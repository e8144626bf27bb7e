/*
 * Adds no behavior; exists as a named Task type with the standard constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class Paddle_Fore_LowerSail : Task
	{
		public Paddle_Fore_LowerSail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
