/*
 * Declares a Task type whose behavior comes entirely from the base Task.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
  	public class Paddle_Main_LowerSail : Task
	{
		public Paddle_Main_LowerSail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
