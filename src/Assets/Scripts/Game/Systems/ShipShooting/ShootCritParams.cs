/*
 * Gives accuracy grades descending numbers, from Miss at 50 to High at 0, and lists the sides a
 * battery can be on.
 */
namespace ShipShooting
{
    public enum AccuracyToScatter
    {
        Miss = 50,
        Low = 40,
        Medium = 20,
        High = 0
    }

    public enum CannonBatteryShipSideID
    {
        None,
        Right,
        Left,
        Bottom
    }

}
