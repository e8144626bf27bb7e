/*
 * Tracks how many more times a task should run, exposing the counts and the current task as
 * reactive properties so observers see each change. A repeat count of zero makes the request
 * infinite: iterating and cancelling then do nothing, and it never reports complete.
 */
using UniRx;
using Tasks;
using UnityEngine;

namespace Workplaces
{
    public class TaskRequest
    {
        public ReactiveProperty<ITask> Task { get; private set; }
        public TaskID TaskID { get; private set; }
        public ReactiveProperty<short> RepeatTimes { get; private set; }
        public ReactiveProperty<short> TimesLeft { get; private set; }

        public void InjectTimesLeft(short v)
        {
            TimesLeft.Value = v;
        }

        public bool IsInfinite { get; }
        public bool IsComplete => IsInfinite == false && TimesLeft.Value <= 0;

        public TaskRequest(TaskID taskID, short repeatTimes)
        {
            TaskID = taskID;
            RepeatTimes = new(repeatTimes);
            TimesLeft = new(RepeatTimes.Value);
            Task = new(null);
            IsInfinite = repeatTimes == 0;
        }

        public void ModifyRepeatTimes(short delta)
        {
            // The lower bound keeps TimesLeft at least 1. For example, with TimesLeft 3, a delta
            // of -5 clamps to -2, leaving 1 left and lowering RepeatTimes by the same amount.
            short clampedDelta = (short)Mathf.Clamp(delta, -TimesLeft.Value + 1, short.MaxValue);
            RepeatTimes.Value += clampedDelta;
            TimesLeft.Value += clampedDelta;
        }

        public void IterateTask()
        {
            if (IsInfinite)
                return;
            TimesLeft.Value--;
        }

        public void Cancel()
        {
            if (IsInfinite)
                return;
            TimesLeft.Value = 0;
        }
    }
}
