/*
 * Static class in the WorldMap namespace that declares no members.
 */
namespace WorldMap
{
    public static class CanvasConstants
    {
    }
}
