/*
 * Replaces the base action start for taking a seat. Eat tasks play the sitting-with-plate clip.
 * Other tasks play the params' action clip, or skip the step when there is none.
 */
using UnityEngine;
using Workplaces;

namespace Tasks.SubTasks
{
    public class TakeTablePosition : SubTask
    {
        public TakeTablePosition(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Unlike the base version, this does not turn the worker toward the object, and it returns
        /// true even after Skip.
        /// </summary>
        protected override bool OnActionStart()
        {
            actionIsStarted = true;

            if (TaskType == TaskType.Eat)
            {
                _worker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(MonoSingleton<SailorsAnimationsHolder>.Me.Animations.SitOnBenchWithPlate, true
                    , true, false);
            }
            else
            {
                AnimationClip actionClip = _subTaskParams.SailorActionAnimation;
                if (actionClip)
                {
                    _worker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(actionClip, true, true, false);
                }
                else
                {
                    Skip();
                }
            }

            return true;
        }
    }
}
