/*
 * Classifies WorldObjectID values by numeric range after casting to ushort, with each range
 * inclusive at the bottom and exclusive at the top. The bands nest. Islands 99–2999 split into
 * big, medium and small. Ships run 3000–4999, with 4100 and up in bays. POIs 5000–19999 split into
 * open-sea and on-island bands with many narrow sub-bands, and lootboxes take 20000–20999. The
 * four top-level checks, IsPOI_ISLAND, IsPOI_ISLAND_FORT and GetPOIOnIslandGroupID are extension
 * methods; the rest are plain static calls.
 */
namespace World
{
    public static class WorldObjectIDUtils
    {
        /// <summary>
        /// Starts at 99, one below IsBigIsland, so id 99 counts as an island without a size class.
        /// </summary>
        public static bool IsIsland(this WorldObjectID id)
        {
            return (ushort) id >= 99 && (ushort)id < 3000;
        }
        
        public static bool IsBigIsland(WorldObjectID id)
        {
            return (ushort) id >= 100 && (ushort)id < 1000;
        }
        /// <summary>
        /// Each size class's Common band is its upper half: big 500–999, medium 1500–1999, small
        /// 2500–2999.
        /// </summary>
        public static bool IsBigIslandCommon(WorldObjectID id)
        {
            return (ushort) id >= 500 && (ushort)id < 1000;
        }
        public static bool IsMediumIsland(WorldObjectID id)
        {
            return (ushort) id >= 1000 && (ushort)id < 2000;
        }
        public static bool IsMediumIslandCommon(WorldObjectID id)
        {
            return (ushort) id >= 1500 && (ushort)id < 2000;
        }
        public static bool IsSmallIsland(WorldObjectID id)
        {
            return (ushort) id >= 2000 && (ushort)id < 3000;
        }
        public static bool IsSmallIslandCommon(WorldObjectID id)
        {
            return (ushort) id >= 2500 && (ushort)id < 3000;
        }
        
        
        public static bool IsShip(this WorldObjectID id)
        {
            return (ushort) id >= 3000 && (ushort)id < 5000;
        }
        /// <summary>
        /// Upper part of the ship range; ids 3000–4099 are ships not in a bay.
        /// </summary>
        public static bool IsShipInBay(WorldObjectID id)
        {
            return (ushort) id >= 4100 && (ushort)id < 5000;
        }



        /// <summary>
        /// Covers both sub-ranges below plus id 5000 itself, which belongs to neither of them.
        /// </summary>
        public static bool IsPOI(this WorldObjectID id)
        {
            return (ushort) id >= 5000 && (ushort)id < 20000;
        }
        public static bool IsPOI_OPENSEA(WorldObjectID id)
        {
            return (ushort) id >= 5001 && (ushort)id < 12500;
        }
        /// <summary>
        /// Parent of all the following bands; 12500 falls in no narrower band, since forts start at
        /// 12501.
        /// </summary>
        public static bool IsPOI_ISLAND(this WorldObjectID id)
        {
            return (ushort) id >= 12500 && (ushort)id < 20000;
        }
        /// <summary>
        /// Lies inside the POI range, which is why WorldInitializer checks it before IsPOI.
        /// </summary>
        public static bool IsPOI_ISLAND_FORT(this WorldObjectID id)
        {
            return (ushort) id >= 12501 && (ushort)id < (ushort)12600;
        }
        public static bool IsPOI_ISLAND_NATIVES(WorldObjectID id)
        {
            return (ushort) id >= 12600 && (ushort)id < (ushort)12700;
        }
        public static bool IsPOI_ISLAND_TRADINGPOST(WorldObjectID id)
        {
            return (ushort) id >= 12700 && (ushort)id < (ushort)12800;
        }
        public static bool IsPOI_ISLAND_HUT(WorldObjectID id)
        {
            return (ushort) id >= 12800 && (ushort)id < (ushort)12900;
        }
        public static bool IsPOI_ISLAND_IMPERAILMISSION(WorldObjectID id)
        {
            return (ushort) id >= 12900 && (ushort)id < (ushort)13000;
        }
        public static bool IsPOI_ISLAND_TEMPLE(WorldObjectID id)
        {
            return (ushort) id >= 13000 && (ushort)id < (ushort)14000;
        }
        public static bool IsPOI_ISLAND_SHIPBAYS(WorldObjectID id)
        {
            return (ushort) id >= 14000 && (ushort)id < (ushort)15000;
        }
        public static bool IsPOI_ISLAND_SHIPWRECK(WorldObjectID id)
        {
            return (ushort) id >= 15000 && (ushort)id < (ushort)15100;
        }
        public static bool IsPOI_ISLAND_CLAMS(WorldObjectID id)
        {
            return (ushort) id >= 15100 && (ushort)id < (ushort)15200;
        }
        public static bool IsPOI_ISLAND_FRUITS(WorldObjectID id)
        {
            return (ushort) id >= 15200 && (ushort)id < (ushort)15300;
        }
        /// <summary>
        /// The three repair bands are 10, 10 and 80 ids wide: 15300–15309, 15310–15319 and
        /// 15320–15399.
        /// </summary>
        public static bool IsPOI_ISLAND_REPAIR_NATURAL(WorldObjectID id)
        {
            return (ushort) id >= 15300 && (ushort)id < (ushort)15310;
        }
        public static bool IsPOI_ISLAND_REPAIR_ABANDONED_DOCKS(WorldObjectID id)
        {
            return (ushort) id >= 15310 && (ushort)id < (ushort)15320;
        }
        public static bool IsPOI_ISLAND_REPAIR_DRY_DOCK(WorldObjectID id)
        {
            return (ushort) id >= 15320 && (ushort)id < (ushort)15400;
        }
        public static bool IsPOI_ISLAND_BIGTUNA(WorldObjectID id)
        {
            return (ushort) id >= 15400 && (ushort)id < (ushort)15500;
        }
        public static bool IsPOI_ISLAND_TIMBERRAFTS(WorldObjectID id)
        {
            return (ushort) id >= 15500 && (ushort)id < (ushort)15600;
        }
        public static bool IsPOI_ISLAND_RICHMAN(WorldObjectID id)
        {
            return (ushort) id >= 15600 && (ushort)id < (ushort)15700;
        }
        /// <summary>
        /// Small colonies get 15700–15709 and big ones 15710–15799.
        /// </summary>
        public static bool IsPOI_ISLAND_IMPERIAL_COLONY_SMALL(WorldObjectID id)
        {
            return (ushort) id >= 15700 && (ushort)id < (ushort)15710;
        }
        public static bool IsPOI_ISLAND_IMPERIAL_COLONY_BIG(WorldObjectID id)
        {
            return (ushort) id >= 15710 && (ushort)id < (ushort)15800;
        }
        public static bool IsPOI_ISLAND_FORT_ENCOUNTER(WorldObjectID id)
        {
            return (ushort) id >= 15800 && (ushort)id < (ushort)16000;
        }
        public static bool IsPOI_ISLAND_EXTRADISEMBARK_OUTER_DOG(WorldObjectID id)
        {
            return (ushort) id >= 16000 && (ushort)id < (ushort)16010;
        }
        public static bool IsPOI_ISLAND_EXTRADISEMBARK_FRONTIER_CUPCAKE(WorldObjectID id)
        {
            return (ushort) id >= 16010 && (ushort)id < (ushort)16020;
        }
        /// <summary>
        /// The last band runs to the end of the on-island POI range at 19999.
        /// </summary>
        public static bool IsPOI_ISLAND_EXTRADISEMBARK_SMUGGLERS_CUPCAKE(WorldObjectID id)
        {
            return (ushort) id >= 16020 && (ushort)id < (ushort)20000;
        }

        
        
        
        
        /// <summary>
        /// Ends at 20999; ids from 21000 up match none of the top-level checks.
        /// </summary>
        public static bool IsLOOTBOX(this WorldObjectID id)
        {
            return (ushort) id >= 20000 && (ushort)id < (ushort)21000;
        }

        
        
        
        /// <summary>
        /// Maps fort POIs to POI_ONISLANDS_FORTS and any ship id (3000–4999) to
        /// POI_ONISLANDS_SHIPBAYS; everything else gives None. Example: 12550 gives forts, 4200
        /// gives ship bays and 13000 gives None.
        /// </summary>
        public static WorldObjectID GetPOIOnIslandGroupID(this WorldObjectID id)
        {
            if (IsPOI_ISLAND_FORT(id))
            {
                return WorldObjectID.POI_ONISLANDS_FORTS;
            }

            if (IsShip(id))
            {
                return WorldObjectID.POI_ONISLANDS_SHIPBAYS;
            }
            
            return WorldObjectID.None;
        }
    }
}
