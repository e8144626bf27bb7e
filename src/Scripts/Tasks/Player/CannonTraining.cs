/*
 * Adds no behavior; exists as a named Task type with the standard three-argument constructor.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CannonTraining : Task
    {
        public CannonTraining(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
