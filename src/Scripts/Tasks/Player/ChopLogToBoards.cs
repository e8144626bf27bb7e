/*
 * Forwards the subtasks, parameters and workplace to the base Task and adds no behavior.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class ChopLogToBoards : Task
	{
        public ChopLogToBoards(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
