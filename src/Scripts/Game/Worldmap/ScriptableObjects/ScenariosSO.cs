/*
 * Scenario region IDs use block headers, e.g. PALEISLAND 1000 with its regions at 1001 to 1005.
 * Count is 2001.
 */
namespace WorldMap
{
    public enum ScenarioRegionID
    {
        None,

        TUTORIAL,

        Tutorial,

        Cornford = 3,

        PALEISLAND = 1000,
        PI_OuterIsles,
        PI_Renegades,
        PI_Smugglers,
        PI_Colonies,
        PI_Stronghold,

        NEXTSCENARIONAMEIT = 2000,

        Count
    }

    /// <summary>
    /// Byte-backed choice between the Region and World map views.
    /// </summary>
    public enum MapMode : byte
    {
        Region,
        World
    }
}
