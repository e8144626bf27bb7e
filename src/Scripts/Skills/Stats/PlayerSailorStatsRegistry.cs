/*
 * Player-side subclass of SailorStatsRegistry that adds no members of its own.
 */
namespace Stats
{
    public class PlayerSailorStatsRegistry : SailorStatsRegistry
    {}
}
