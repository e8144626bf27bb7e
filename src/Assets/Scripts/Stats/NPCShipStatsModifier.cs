/*
 * ShipStatsModifier subclass that adds nothing and keeps the base behaviour.
 */
namespace Stats
{
    public class NPCShipStatsModifier : ShipStatsModifier
    {
    }
}
