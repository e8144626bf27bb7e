/*
 * Declares a Task type with the standard constructor; the base Task supplies every step.
 */
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
	public class PutDriedMeatToBarrel : Task
	{
		public PutDriedMeatToBarrel(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
