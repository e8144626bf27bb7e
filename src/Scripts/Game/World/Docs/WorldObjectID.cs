/*
 * Ushort-backed IDs for world objects, laid out as group headers at round values for islands,
 * ships, points of interest and loot boxes. The concrete objects in each group are numbered just
 * after their header.
 */
namespace World
{
    public enum WorldObjectID : ushort
    {
        None = 0,

        #region NeedToBreakGroups

        /// <summary>
        /// Medium and small islands start at 1000 and 2000. Each island size's common entries sit
        /// at 500, 1500 and 2500.
        /// </summary>
        ISLANDS = 99,

        BIGISLANDS = 100,
        BI_SCENARIO = 101,
        BI_COMMON = 500,
        bi_0 = 501,

        MEDIUMISLANDS = 1000,
        MI_SCENARIO = 1001,

        mi_PaleIsland_DestroyFort = 1002,

        MI_COMMON = 1500,
        mi_1_outer_islands = 1501,
        mi_1_smugglers = 1502,
        mi_1_colonies = 1503,
        mi_1_frontier = 1504,
        mi_1_stronghold = 1505,

        SMALLISLANDS = 2000,
        SI_SCENARIO = 2001,
        si_Tutorial = 2002,
        si_PaleIsland_WeakEmpire = 2003,
        si_PaleIsland_FindSailor = 2004,

        SI_COMMON = 2500,

        SHIPS = 3000,
        FLAGMANS = 3001,
        Flagship_0 = 3002,

        TRADERS = 3500,
        TradeShip_0 = 3501,

        PATROL = 4000,
        Imperial_Patrol_0 = 4001,

        SHIPSINBAYS = 4100,
        ShipInBay_0 = 4101,

        PI_Mutiny = 4102,

        POI = 5000,
        POI_OPENSEA = 5001,

        /// <summary>
        /// On-island POI subgroups start at 12500 and step by 100 or 10. Each subgroup's first
        /// object is its header plus one, e.g. POI_ONISLANDS_CLAMS 15100 and Clams_0 15101.
        /// </summary>
        POI_ONISLANDS = 12500,
        POI_ONISLANDS_FORTS = 12501,

        Fort_0 = 12502,

        POI_ONISLANDS_NATIVES = 12600,

        Natives_0 = 12601,

        POI_ONISLANDS_TRADINGPOSTS = 12700,

        TradingPort_0 = 12701,
        TradingPort_1 = 12702,

        POI_ONISLANDS_HUTS = 12800,

        Hut_0 = 12801,

        POI_ONISLANDS_IMPERAILMISSIONS = 12900,
        POI_ONISLANDS_TEMPLES = 13000,

        POI_ONISLANDS_SHIPBAYS = 14000,

        POI_ONISLANDS_SHIPWRECKS = 15000,

        ShipWreck_0 = 15001,

        POI_ONISLANDS_CLAMS = 15100,

        Clams_0 = 15101,
        
        POI_ONISLANDS_FRUITS = 15200,

        Fruits_0 = 15201,

        POI_ONISLANDS_REPAIR_NATURAL = 15300,

        RepairNatural_0 = 15301,

        POI_ONISLANDS_REPAIR_ABANDONED_DOCKS = 15310,

        RepairAbandonedDocks_0 = 15311,

        POI_ONISLANDS_REPAIR_DRY_DOCK = 15320,

        RepairDryDock_0 = 15321,

        POI_ONISLANDS_BIGTUNA = 15400,

        BigTuna_0 = 15401,

        POI_ONISLANDS_TIMBER_RAFTS = 15500,

        TimberRafts_0 = 15501,

        POI_ONISLANDS_RICHMAN = 15600,

        Richman_0 = 15601,

        POI_ONISLANDS_IMPERIAL_COLONY_SMALL = 15700,

        ImperialColonySmall_0 = 15701,

        POI_ONISLANDS_IMPERIAL_COLONY_BIG = 15710,

        ImperialColonyBig_0 = 15711,

        POI_ONISLANDS_FORT_ENCOUNTER = 15800,

        FortEncounter_0 = 15801,

        EXTRA_DISEMBARK_OUTER_DOG = 16000,

        ExtraDisembarkOuterDog_0 = 16001,

        EXTRA_DISEMBARK_FRONTIER_CUPCAKE = 16010,

        ExtraDisembarkFrontierCupcake_0 = 16011,

        EXTRA_DISEMBARK_SMUGGLERS_CUPCAKE = 16020,

        ExtraDisembarkSmugglersCupcake_0 = 16021,

        /// <summary>
        /// 19999 sits just below LOOTBOXES and above every on-island POI subgroup.
        /// </summary>
        TotalPOI_OnIslandSlotGroups = 19999,

        LOOTBOXES = 20000,

        Barrel = 20001,

        Chest = 20002,

        SailorOnRaft = 20003,

        Log = 20004,

        NEXTGROUPNAMEIT = 21000,

        #endregion NeedToBreakGroups

        /// <summary>
        /// COUNT is pinned to ushort.MaxValue, 65535, so it marks the top of the type's range, not
        /// a member count.
        /// </summary>
        COUNT = ushort.MaxValue,
    }
}
