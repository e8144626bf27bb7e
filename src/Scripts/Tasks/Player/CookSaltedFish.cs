/*
 * Forwards its constructor arguments to the base Task and inherits all of its behavior.
 */
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class CookSaltedFish : Task
	{
		public CookSaltedFish(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
