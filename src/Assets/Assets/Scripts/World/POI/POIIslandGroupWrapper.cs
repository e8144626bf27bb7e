/*
 * Pairs an island's POI slot-group parameters with the island's ushort index in an array.
 */
using UnityEngine;

namespace World
{
    public class POIIslandGroupWrapper
    {
        public Island_POI_SlotGroup_Params Island_POI_SlotGroup_Params { get; }
        public ushort IslandIDInArray { get; }

        public POIIslandGroupWrapper( Island_POI_SlotGroup_Params islandPoiSlotGroupParams,  ushort islandIDInArray)
        {
            Island_POI_SlotGroup_Params = islandPoiSlotGroupParams;
            IslandIDInArray = islandIDInArray;
        }
    }
}
