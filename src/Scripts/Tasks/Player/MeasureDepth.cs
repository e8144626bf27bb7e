/*
 * Runs the base finalize, then calls TaskEvents.StopLotAnim, so that call follows every finalize.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class MeasureDepth : Task
	{
		public MeasureDepth(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
		protected override void TaskFinalize()
		{
			base.TaskFinalize();

			TaskEvents.StopLotAnim();
		}
	}
}
