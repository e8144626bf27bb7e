/*
 * Declares a Task type with the standard constructor; every step comes from the base Task.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class ChopLogToFirewood : Task
	{
        public ChopLogToFirewood(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
