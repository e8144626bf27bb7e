/*
 * On failure this sail task is flagged as able to slow. When the precalculated result is Fail and
 * a worker is set, that sailor takes a fall and loses 100 Health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tasks
{
    public class Set_Fore_TopSail_On : Task
    {
        public Set_Fore_TopSail_On(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {
        }

        protected override void OnTaskFail()
        {
            // Must precede the base call so the base handling reads it as true.
            _canSlowByFail = true;
            base.OnTaskFail();
        }

        protected override void OnFailFinalize()
        {
            base.OnFailFinalize();

            // Applies only to a Fail result with a worker to apply it to.
            if (_workerToFailApply && _taskResultIDPreCalculated == TaskResultID.Fail)
            {
                _workerToFailApply.Sailor.SetLastDamagedFrom(SailorDamagedFrom.Falling);
                _workerToFailApply.Sailor.SailorStats.ModifyStatValue(Stats.StatID.Health, -100);
            }
        }
    }
}
