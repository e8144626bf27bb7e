/*
 * Parameters for a POI on an island, placing it by island marker index, slot group and slot, each
 * defaulting to 0.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace World
{
    [Serializable]
    public class POIOnIslandParamsWrapper : WorldObjectParamsWithEncounterData
    {
        public ushort IslandMarkerIDInArray { get; set; } = 0;
        public byte GroupSlotID { get; set; } = 0;
        public byte SlotID { get; set; } = 0; 
    }
}
