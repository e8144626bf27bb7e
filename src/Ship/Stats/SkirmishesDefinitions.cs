/*
 * Declares byte-sized sail raising states: None 0, First 1, Second 2, Count 3.
 */
using Sirenix.OdinInspector;

namespace Ship
{
    public enum SailsRaisedStateID : byte
    {
        None = 0,
        First = 1,
        Second = 2,
        Count = 3
    }
}
