/*
 * Sets a successful result at construction and again after each start. Whatever the base start
 * leaves in place, the result is Success.
 */
using EldaTro;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{

	public class MopTheDeck : Task
	{
		public MopTheDeck(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID) 
		{
			SetTaskResultID(TaskResultID.Success);
		}

		protected override void OnTaskStart()
		{
			base.OnTaskStart();
			// The second assignment follows the base start and restores Success if that start
			// changed the result.
			SetTaskResultID(TaskResultID.Success);
		}
	}
}
