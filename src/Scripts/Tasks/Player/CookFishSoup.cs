/*
 * Raises the static OnSoupCooked event whenever an instance finishes with any precalculated result
 * other than Cancel. Every instance shares this one event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class CookFishSoup : Task
	{
		public static event Action OnSoupCooked;

		#region - Constructor -
		public CookFishSoup(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
		#endregion
		#region - Task Control -
		protected override void OnTaskFinished()
		{
			base.OnTaskFinished();

			// The base finish runs before the check, so listeners are notified after the base
			// finish has run.
			if (_taskResultIDPreCalculated != TaskResultID.Cancel) OnSoupCooked?.Invoke();
		}
		#endregion
	}
}
