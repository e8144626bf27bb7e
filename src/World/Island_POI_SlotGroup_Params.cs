namespace World
{
    using Quests;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif

    [Serializable]
    public class Island_POI_SlotGroup_Params
    {
        public WorldObjectID POISLOTID => _poiSlotID;

        [SerializeField]
        protected WorldObjectID _poiSlotID;
        
        [SerializeField]
        private List<Island_POI_Slot_Params> _slots = new List<Island_POI_Slot_Params>();
        public List<Island_POI_Slot_Params> Slots => _slots;

        [SerializeField]
        [HideInInspector]
        private Island _island;

        public Island_POI_SlotGroup_Params(WorldObjectID poiSlotID, Island island)
        {
            _poiSlotID = poiSlotID;
            _island = island;
        }

        public Island_POI_SlotGroup_Params(Island_POI_SlotGroup_Params source)
        {
            _poiSlotID = source._poiSlotID;
            _island = source._island;
            foreach (Island_POI_Slot_Params island_POI_Slot_Params in source._slots)
            {
                if (!island_POI_Slot_Params.Obsolete)
                {
                    Island_POI_Slot_Params island_POI_Slot_Params_ = new Island_POI_Slot_Params(island_POI_Slot_Params);
                    _slots.Add(island_POI_Slot_Params_);
                }
            }
        }

        private void OnSlotAdded()
        {
        }
    }
}
