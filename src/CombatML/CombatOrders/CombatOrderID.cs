/*
 * Identifiers of the combat orders, numbered from zero in listed order.
 */
namespace Combat.Naval
{
    public enum CombatOrderID
    {
        ShootaBoyz,
        MakeEveryShotCount,
        Maneuver,
        FastReload,
        ProtectShipSystem,
        Recovery,
    }
}
