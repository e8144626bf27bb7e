/*
 * Grid sizes Big to Tiny are 0 to 3, but Count is fixed at 20.
 */
namespace WorldMap
{
    public enum MapGridSizeID
    {
        Big,
        Medium,
        Small,
        Tiny,

        Count = 20,
    }
}
