/*
 * Forwards its constructor arguments to the base Task and inherits all of its behavior.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class MoveContainer : Task
    {
        public MoveContainer(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
