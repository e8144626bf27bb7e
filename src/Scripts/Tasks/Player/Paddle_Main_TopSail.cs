/*
 * Forwards its constructor arguments to the base Task and overrides nothing.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
   	public class Paddle_Main_TopSail : Task
	{
		public Paddle_Main_TopSail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
