/*
 * Lists the sailor types, numbered from zero in order with Landsman first.
 */
namespace GameSetup
{
    public enum SailorTypeID
    {
        Landsman,
        Seaman,
        Able,
        Loot,
        Event,
    }
}
