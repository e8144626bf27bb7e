/*
 * Work is 0 and Eat is 1, while Count sits apart at 100.
 */
namespace Shifts
{
    public enum ShiftID
    {
        Work = 0,
        Eat = 1,
        Count = 100
    }
}
