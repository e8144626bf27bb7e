/*
 * Forwards the subtasks, parameters and workplace to the base Task; no members are overridden.
 */
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class PutDriedFishToBarrel : Task
	{
		public PutDriedFishToBarrel(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
