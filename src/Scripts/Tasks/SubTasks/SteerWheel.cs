/*
 * Drives the helm animator and the sailor's steering clips from the rudder's direction while a
 * worker is at the wheel. SetOwn must supply the rudder before the action starts, because
 * OnActionStart and OnSubTaskProgress both read it. Walking, timing and completion come from
 * SubTask; this class adds the helm state at action start, left/right/idle switching on each
 * progress update, and clearing Idle on finalize.
 */
using Ship;
using UnityEngine;
using Workplaces;

namespace Tasks.SubTasks
{
    public class SteerWheel : SubTask
    {
        /// <summary>
        /// Animator parameter hashes are computed once, so the SetBool and GetBool calls do not
        /// hash the names each time.
        /// </summary>
        private static readonly int Right = Animator.StringToHash("Right");
        private static readonly int Left = Animator.StringToHash("Left");
        private static readonly int Idle = Animator.StringToHash("Idle");

        private Animator _anim;
        private Rudder _rudder;
        private bool _isPlayer;
        private SteeringWheelControlling _steeringWheelControlling;
        private bool _idling;

        public SteerWheel(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// With isPlayer true, OnActionStart hands rudder control to the player and raises the
        /// steer event.
        /// </summary>
        public void SetOwn(Rudder rudder, bool isPlayer)
        {
            _rudder = rudder;
            _isPlayer = isPlayer;
        }

        protected override void OnSubTaskStart()
        {
            base.OnSubTaskStart();
            // The components are looked up only while still null, so they stay cached even if a
            // later start uses another interactable.
            if (_anim == null)
            {
                _anim = _currentInteractableObject.Transform.parent.GetComponentInChildren<Animator>();
            }

            if (_steeringWheelControlling == null)
            {
                _steeringWheelControlling = _currentInteractableObject.Transform.parent.GetComponent<SteeringWheelControlling>();
            }
        }

        protected override bool OnActionStart()
        {
            // With the rudder centred, the base start runs: it plays the action clip, or calls
            // Skip when there is none. While the rudder is turning, only the flag is set and
            // OnSubTaskProgress picks the direction clip. True is always returned.
            if (_rudder.Dir == 0)
            {
                base.OnActionStart();
            }
            else
            {
                actionIsStarted = true;
            }

            _steeringWheelControlling.HelmAnimator.SetBool(Idle, true);

            if (_isPlayer)
            {
                _rudder.ChangeRudderControlState(true);
                TaskEvents.PlayerSteerWheel(true);
            }

            return true;
        }

        protected override void OnSubTaskProgress()
        {
            base.OnSubTaskProgress();

            // The GetBool checks switch clips once per change of direction, not every frame. A
            // rudder at its limit gets no turn clip: Dir 1 with RudderValue 1 falls through to the
            // idle branch if Right was set.
            if (_rudder.Dir == 1 && !_steeringWheelControlling.HelmAnimator.GetBool(Right) && _rudder.RudderValue != 1)
            {
                _steeringWheelControlling.HelmAnimator.SetBool(Right, true);
                _steeringWheelControlling.HelmAnimator.SetBool(Left, false);
                TaskWorker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(MonoSingleton<SailorsAnimationsHolder>.Me.Animations.SteerWheelRight, true
                    , true, true);
            }
            else if (_rudder.Dir == -1 && !_steeringWheelControlling.HelmAnimator.GetBool(Left) && _rudder.RudderValue != -1)
            {
                _steeringWheelControlling.HelmAnimator.SetBool(Right, false);
                _steeringWheelControlling.HelmAnimator.SetBool(Left, true);
                TaskWorker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(MonoSingleton<SailorsAnimationsHolder>.Me.Animations.SteerWheelLeft, true
                    , true, true);
            }
            else if ((_rudder.Dir == 0 || _rudder.RudderValue == -1 || _rudder.RudderValue == 1)
                     && (_steeringWheelControlling.HelmAnimator.GetBool(Right) || _steeringWheelControlling.HelmAnimator.GetBool(Left)))
            {
                _steeringWheelControlling.HelmAnimator.SetBool(Idle, true);
                _steeringWheelControlling.HelmAnimator.SetBool(Right, false);
                _steeringWheelControlling.HelmAnimator.SetBool(Left, false);
                TaskWorker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(MonoSingleton<SailorsAnimationsHolder>.Me.Animations.SteerWheelIdle, true
                    , true, true);
            }
        }

        public override void SubTaskFinalize()
        {
            // Unity's bool conversion is false when the component was never found or has been
            // destroyed.
            if (_steeringWheelControlling)
            {
                _steeringWheelControlling.HelmAnimator.SetBool(Idle, false);
            }

            base.SubTaskFinalize();
        }
    }
}
