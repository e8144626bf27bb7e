/*
 * Ushort-backed IDs for ship workplaces, grouped into numeric ranges: stations, sails and cannons
 * below 30, crafting stations from 10000, fishing at 15000, ship duties from 20000 and expedition
 * roles from 21000.
 */
namespace Workplaces
{
    public enum WorkplaceID : ushort
    {
        None = 0,
        VACANT1 = 1,
        Infirmary = 2,
        SailMizzen = 3,
        RepairStation = 4,

        SailMainLow = 5,
        SailMainTop = 6,
        SailForeLow = 7,
        SailForeTop = 8,

        SailSprit = 9,
        CannonRight1 = 10,
        CannonRight2 = 11,
        CannonRight3 = 12,
        CannonLeft1 = 13,
        CannonLeft2 = 14,
        CannonLeft3 = 15,
        MasterGunner = 16,

        CannonBottom1 = 17,
        CannonBottom2 = 18,
        CannonBottom3 = 19,

        Marines = 20,

        CannonLeft4 = 21,
        CannonLeft5 = 22,
        CannonLeft6 = 23,

        CannonRight4 = 24,
        CannonRight5 = 25,
        CannonRight6 = 26,

        AllCannonFakeTemporary = 9999,

        BlacksmithStation = 10000,
        Carpentry = 10001,
        Kitchen = 10002,

        Fishing = 15000,

        ShipMaintenance = 20000,
        Riggers = 20001,

        SteeringWheelControlling = 20002,

        Loafers = 20999,

        EXPEDITION = 21000,
        Fighters = 21001,
        Gatherers = 21002,
        Steward = 21003,
        ShipGuard = 21004,

        /// <summary>
        /// Count follows ShipGuard, so it holds 21005 rather than the number of members.
        /// </summary>
        Count
    }
}
