/*
 * Provides a static ChangeTaskType call that takes a task type and performs no work.
 */
namespace Tasks
{
    public static class ScheduleTaskEvents
    {
        public static void ChangeTaskType(TaskType newType)
        {
        }
    }
}
