/*
 * Declares byte-sized working modes Low, Medium and Hard at 0 to 2, with Count equal to 3.
 */
namespace WorkingMode
{
    public enum WorkingModeID : byte
    {
        Low = 0,
        Medium = 1,
        Hard = 2,

        Count = 3
    }
}
