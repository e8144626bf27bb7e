/*
 * Byte-backed visibility IDs: None is zero, then Close, Medium and Far.
 */
namespace World
{
    public enum MarkerSpotVisibilityID : byte
    {
        None = 0,
        Close = 1,
        Medium = 2,
        Far = 3,
    }
}
