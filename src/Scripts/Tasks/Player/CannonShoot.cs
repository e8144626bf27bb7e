/*
 * Only forwards its constructor arguments to the base Task; all behavior is inherited.
 */
using System.Collections.Generic;
using Workplaces;

namespace Tasks
{
    public class CannonShoot : Task
    {
        public CannonShoot(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
