/*
 * Marker activation state, with None as the zero default.
 */
namespace World
{
    public enum MarkerState
    {
        None = 0,
        Deactivated = 1,
        Activated = 2,
    }
}
