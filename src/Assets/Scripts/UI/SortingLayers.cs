/*
 * Static class in the UI namespace named for sorting layers.
 */
namespace UI
{
    public static class SortingLayers
    {
    }
}
