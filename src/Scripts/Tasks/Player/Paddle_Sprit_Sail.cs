/*
 * Only passes its constructor arguments through to the base Task; all behavior is inherited.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
 	public class Paddle_Sprit_Sail : Task
	{
		public Paddle_Sprit_Sail(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
 	}
}
