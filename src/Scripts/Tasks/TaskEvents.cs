/*
 * Static hub through which game code raises and hears task-related events: task creation, a sailor
 * eating or dying, object repair, depth measuring, lot throwing and pulling, and steering-wheel
 * toggling. Each raise method fires its matching event once with its argument. The events are
 * static, so subscribers stay attached until they unsubscribe.
 */
using System;
using UnityEngine;

namespace Tasks
{
    public static class TaskEvents
    {
        /// <summary>
        /// Each event starts with an empty handler, so Invoke needs no null check even when nobody
        /// has subscribed.
        /// </summary>
        public static event Action<ITask> OnTaskCreated = a => { };
        public static event Action<TaskWorker> OnSailorAte = a => { };
        public static event Action<ISubTask> OnRepairingObject = a => { };
        public static event Action OnDepthMeasureSubtaskFinish = () => { };
        public static event Action<float> OnDepthMeasured = a => { };
        public static event Action OnLotThrowing = () => { };
        public static event Action OnLotPulling = () => { };
        public static event Action<bool> OnPlayerSteerWheelToggle = a => { };
        public static event Action<TaskWorker> OnSailorDied = a => { };

        public static void TaskCreated(ITask task)
        {
            OnTaskCreated.Invoke(task);
        }

        public static void SailorAte(TaskWorker worker)
        {
            OnSailorAte.Invoke(worker);
        }

        public static void RepairObject(ISubTask subTask)
        {
            OnRepairingObject.Invoke(subTask);
        }

        public static void DepthMeasureSubtaskFinish()
        {
            OnDepthMeasureSubtaskFinish.Invoke();
        }

        public static void DepthMeasured(float depth)
        {
            OnDepthMeasured.Invoke(depth);
        }

        public static void SetLotAnim()
        {
            OnLotThrowing.Invoke();
        }

        public static void StopLotAnim()
        {
            OnLotPulling.Invoke();
        }

        public static void PlayerSteerWheel(bool active)
        {
            OnPlayerSteerWheelToggle.Invoke(active);
        }

        public static void SailorDied(TaskWorker tw)
        {
            OnSailorDied.Invoke(tw);
        }
    }
}
