/*
 * Declares signed-byte task fail probabilities and task results, each with None at 0.
 */
namespace Tasks
{
    public enum TaskFailProbabilityID : sbyte
    {
        None = 0, Low = 1, Medium = 2, High = 3
    }

    public enum TaskResultID : sbyte
    {
        None = 0, Success = 1, Fail = 2, Cancel = 3
    }
}
