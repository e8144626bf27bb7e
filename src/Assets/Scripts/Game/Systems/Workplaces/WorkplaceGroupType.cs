/*
 * Types 1 to 5 come before Count at 6, while StayHoles and StayHammocks lie beyond it at 100 and
 * 101.
 */
namespace Workplaces
{
    public enum WorkplaceGroupType
    {
        None = 0,

        ShipControl = 1,
        Guns = 2,

        ShipMaintanance = 3,
        Cook = 4,
        Blacksmith = 5,

        Count = 6,

        StayHoles = 100,
        StayHammocks = 101,
    }
}
