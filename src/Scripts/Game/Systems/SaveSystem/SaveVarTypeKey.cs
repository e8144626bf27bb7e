/*
 * Tags saved values by type in one byte: scalars at 1 to 8 and ARRAY at 100.
 */
using SaveSystem;

namespace SaveSystem
{
    public enum SaveVarTypeKey : byte
    {
        NONE = 0,
        BYTE = 1,
        SHORT = 2,
        INT = 3,
        FLOAT = 4,
        BOOL = 5,
        CHAR = 6,
        STRING = 7,
        USHORT = 8,
        ARRAY = 100
    }
}
