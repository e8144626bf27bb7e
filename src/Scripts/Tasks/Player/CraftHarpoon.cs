/*
 * Only passes the subtasks, parameters and workplace on to the base Task; nothing is overridden.
 */
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
    public class CraftHarpoon : Task
    {
        public CraftHarpoon(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID){}
    }
}
