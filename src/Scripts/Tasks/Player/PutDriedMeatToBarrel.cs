using System.Collections.Generic;
using UnityEngine;
using Workplaces;
using static Tasks.SubTasks.InstantiateItemParams;

namespace Tasks
{
	public class PutDriedMeatToBarrel : Task
	{
		public PutDriedMeatToBarrel(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
	}
}
