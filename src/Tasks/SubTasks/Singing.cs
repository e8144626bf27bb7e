/*
 * Task with no behaviour of its own; it hands its subtasks, parameters and workplace to the base.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tasks
{
    public class Singing : Task
    {
        public Singing(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {
        }
    }
}
