/*
 * Presets a successful result at task start; everything else comes from the base Task.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class IdleSitTable : Task
	{
		public IdleSitTable(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
		#region - Task Control -
		protected override void OnTaskStart()
		{
			base.OnTaskStart();

			// Set after the base start, so this result is in place whatever that start sets.
			SetTaskResultID(TaskResultID.Success);
		}
		#endregion
	}
}
