/*
 * Presets a successful result as soon as the task starts, after the base start logic has run;
 * everything else comes from the base Task.
 */
using EldaTro;
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
    public class CannonReady : Task
    {
        #region - Constructor -
        public CannonReady(List<ISubTask> subTasks, TaskParams taskParams, WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID) {}
        #endregion
        #region - Task Control -
        protected override void OnTaskStart()
        {
            base.OnTaskStart();
            
            SetTaskResultID(TaskResultID.Success);
        }

        

        #endregion
    }
}
