/*
 * Serializable POI slot settings: a reference to the slot's entry component and an obsolete flag.
 * SetEntry can replace the entry later.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Quests;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace World
{
    [Serializable]
    public class Island_POI_Slot_Params
    {
        [SerializeField] private Island_POI_Slot_Entry _islandPOISlotEntry;
        [SerializeField] private bool _obsolete;

        public Island_POI_Slot_Entry IslandPOISlotEntry => _islandPOISlotEntry;

        public void SetEntry(Island_POI_Slot_Entry entry)
        {
            _islandPOISlotEntry = entry;
        }

        public bool Obsolete => _obsolete;

        /// <summary>
        /// Copies the entry reference and the flag; both copies share the same entry component.
        /// </summary>
        public Island_POI_Slot_Params(Island_POI_Slot_Params islandPoiSlotParams)
        {
            _islandPOISlotEntry = islandPoiSlotParams._islandPOISlotEntry;
            _obsolete = islandPoiSlotParams._obsolete;
        }
    }
}
