/*
 * Turns on _canSlowByFail when the task fails. When a failure is finalized with a precalculated
 * Fail result, the worker chosen for the failure is marked as damaged by falling and loses 100
 * health.
 */
using Sailors;
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class Set_Fore_LowerSail_Off : Task
	{
		public Set_Fore_LowerSail_Off(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
		#region - Task Control -
		protected override void OnTaskFail()
		{
			_canSlowByFail = true;
			base.OnTaskFail();
		}

		protected override void OnFailFinalize()
		{
			base.OnFailFinalize();

			// Needs both a worker to apply the failure to and a precalculated result of exactly
			// Fail; any other result skips the penalty.
			if (_workerToFailApply && _taskResultIDPreCalculated == TaskResultID.Fail)
			{
				// The damage source is recorded before health drops, so it is already set when the
				// health change applies.
				_workerToFailApply.Sailor.SetLastDamagedFrom(SailorDamagedFrom.Falling);
				_workerToFailApply.Sailor.SailorStats.ModifyStatValue(Stats.StatID.Health, -100);
			}
		}
        #endregion
	}
}
