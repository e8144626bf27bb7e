/*
 * Presets a successful result right after the base start logic; nothing else is overridden.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
	public class IdleFloorCombatSafeZone : Task
	{
		public IdleFloorCombatSafeZone(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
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
