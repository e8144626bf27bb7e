/*
 * Presets a successful result when the task starts. On finalize it reports the first worker as
 * having eaten, then runs the base finalize, then releases every interactable object the task
 * holds.
 */
using EldaTro;
using Sailors;
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class Eat : Task
	{
		#region - Constructor -
		public Eat(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
		#endregion

		#region - Task Control -
		protected override void OnTaskStart()
		{
			base.OnTaskStart();

			SetTaskResultID(TaskResultID.Success);
		}

		protected override void OnTaskFinished()
		{
			base.OnTaskFinished();
		}

		protected override void TaskFinalize()
		{
			// Fires before the base finalize, while Workers[0] is still read from this task, so it
			// needs at least one worker.
			TaskEvents.SailorAte(Workers[0]);
			base.TaskFinalize();

			// Release happens after the base finalize, not before it.
			ReleaseAllInteractableObjects();
		}

		#endregion
	}
}
