/*
 * Compass directions numbered 0 to 3 clockwise from North; Count is 4.
 */
namespace WorldMap
{
    public enum Direction
    {
        North,
        East,
        South,
        West,

        Count
    }
}
