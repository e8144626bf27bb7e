namespace Tasks
{
    /// <summary>
    /// Differenciates the tasks basing on their shared logic.
    /// </summary>
    public enum TaskType
    {
        Work,
        Idle,
        Eat,
        Sleep,
        KillingSelf
    }
}
