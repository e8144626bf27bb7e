/*
 * Records the ship's sailor root from the first worker when the task starts. On finalize it
 * re-parents every worker back under that root. A failure turns on _canSlowByFail before the base
 * fail logic runs.
 */
using System.Collections.Generic;
using Ship;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class DropAnchor : Task
	{
		Transform _prevParent;

		#region - Constructor -
		public DropAnchor(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
		#endregion

		#region - Task Control -

		protected override void OnTaskStart()
		{
			base.OnTaskStart();

			// Needs at least one worker at start; the root comes from the ShipRefs above that
			// worker.
			_prevParent = Workers[0].GetComponentInParent<ShipRefs>().SailorsRoot;
		}

		protected override void OnTaskProgress()
		{
			base.OnTaskProgress();
		}

		protected override void OnTaskFail()
		{
			// Set before the base call so the base fail handling sees it.
			_canSlowByFail = true;
			base.OnTaskFail();
		}

		protected override void TaskFinalize()
		{
			for (int i = 0; i < Workers.Count; i++)
			{
				// Unity's implicit bool test skips the re-parenting when the root is null or
				// destroyed.
				if (_prevParent)
				{
					Workers[i].transform.SetParent(_prevParent);
				}
			}
			// Workers are re-parented before the base finalize runs.
			base.TaskFinalize();
		}
		#endregion
	}
}
