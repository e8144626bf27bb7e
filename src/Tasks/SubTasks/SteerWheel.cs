/*
 * Steering task that remembers the rudder it drives and whether the player is steering, and passes
 * both to its steering subtask. On finalize or on a common failure it releases rudder control, and
 * for the player it reports that steering has stopped.
 */
using Ship;
using System.Collections.Generic;
using System.Linq;
using Tasks.SubTasks;
using UnityEngine;

namespace Tasks
{
    public class SteerWheel : Task
    {
        private Rudder _rudder;
        private bool _isPlayer;

        public SteerWheel(List<ISubTask> subTasks, TaskParams taskParams, Workplaces.WorkplaceID workplaceID) : base(subTasks, taskParams, workplaceID)
        {

        }

        /// <summary>
        /// Also forwards both values to the first subtask of the same-named subtask type. The
        /// null-conditional call skips this when no such subtask exists.
        /// </summary>
        public void SetOwn(Rudder rudder, bool isPlayer)
        {
            _rudder = rudder;
            _isPlayer = isPlayer;

            (SubTasks.FirstOrDefault(t => t is global::Tasks.SubTasks.SteerWheel) as global::Tasks.SubTasks.SteerWheel)?.SetOwn(rudder, isPlayer);
        }

        protected override void TaskFinalize()
        {
            base.TaskFinalize();

            if (_rudder)
            {
                _rudder.ChangeRudderControlState(false);
            }

            if (_isPlayer)
            {
                TaskEvents.PlayerSteerWheel(false);
            }
        }

        protected override void CommonFail()
        {
            base.CommonFail();

            if (_rudder)
            {
                _rudder.ChangeRudderControlState(false);
            }

            if (_isPlayer)
            {
                TaskEvents.PlayerSteerWheel(false);
            }
        }
    }
}
