/*
 * Raises the static OnFishDried event each time an instance finishes without a precalculated
 * Cancel result. Because the event is static, one subscriber hears every instance.
 */
using Sailors;
using System;
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class CookDriedFish : Task
	{
		public static event Action OnFishDried;

		#region - Constructor -
		public CookDriedFish(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
		#endregion
		#region - Task Control -
		protected override void OnTaskFinished()
		{
			base.OnTaskFinished();

			// The base finish logic runs first, and the event is then skipped only when the
			// precalculated result is Cancel.
			if (_taskResultIDPreCalculated != TaskResultID.Cancel) OnFishDried?.Invoke();
		}
		#endregion
	}
}
