/*
 * A marker spot kind that adds nothing to MarkerSpot.
 */
namespace World
{
    public class ShipSpot : MarkerSpot
    {
    }
}
