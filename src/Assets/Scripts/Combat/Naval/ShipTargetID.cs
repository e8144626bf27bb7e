/*
 * Ship target identifiers; Armory is pinned to zero, the enum's default value.
 */
namespace Combat.Naval
{
    public enum ShipTargetID
    {
        Armory = 0,
    }
}
