/*
 * Island world object that maps world object IDs to its POI slot groups and keeps its pathfinding
 * grid graph in line with floating origin updates. The editor validation pass adds a slot group
 * for each qualifying ID in the on-island range and sorts the groups by ID. GetSlotGroup's range
 * lookup depends on that sorted order. Init subscribes to origin updates and OnDisable
 * unsubscribes. The handler does nothing until AddGridGraph has supplied a graph.
 */
namespace World
{
    using Data;
    using AlvaNex;
    using UnityEngine;
    using EldaTro;
    using CYNOVIA;
    using Pathfinding;
    using System.Linq;
    using System.Collections.Generic;
    using Quests;
    using UnityEngine.SceneManagement;
    using System;

    public class Island : WorldObjectWithEncounterData
    {
        public Grid                               MapGrid => _mapGrid;
        public TextAsset                          SavedGridData => _savedGridData;
        public PlayerInteractZone                 DisembarkZone => _disembarkZone;
        public List<Island_POI_SlotGroup_Params>  IslandPOISSlotsParams => _islandPOISSlots_Params;
        public List<TerrainOnMapPresenter>        TerrainOnMapPresenters => _terrainOnMapPresenters;

        [SerializeField]
        private Grid _mapGrid;

        [SerializeField]
        private TextAsset _savedGridData;

        [SerializeField]
        private PlayerInteractZone _disembarkZone;

        [SerializeField]
        private List<Island_POI_SlotGroup_Params> _islandPOISSlots_Params;

        [SerializeField]
        public List<TerrainOnMapPresenter> _terrainOnMapPresenters = new List<TerrainOnMapPresenter>();
        
        private GridGraph _gridGraph = null;
        
        /// <summary>
        /// Same lookup as GetSlotGroup, but yields null when the group has no slots or when every
        /// slot is Obsolete. Callers therefore get a group only if it holds at least one
        /// non-obsolete slot.
        /// </summary>
        public Island_POI_SlotGroup_Params GetSlotGroup_PARAMS_WithAvailableSlot(WorldObjectID worldObjectID)
        {
            Island_POI_SlotGroup_Params slotGroup = GetSlotGroup(worldObjectID);
            
            if (slotGroup != null &&
                (slotGroup.Slots.All(objectSlot => objectSlot.Obsolete) || slotGroup.Slots.Count == 0))
            {
                slotGroup = null;
            }
            return slotGroup;
        }
        

        /// <summary>
        /// Treats the sorted groups as half-open ID ranges: group i covers IDs from its POISLOTID
        /// up to, but not including, the next group's POISLOTID, and the last group ends before
        /// LOOTBOXES. For example, with groups starting at A and C, an ID B with A &lt;= B &lt; C
        /// resolves to the first group. Returns null when no range holds the ID or the list is
        /// empty.
        /// </summary>
        public Island_POI_SlotGroup_Params GetSlotGroup(WorldObjectID worldObjectID)
        {
            Island_POI_SlotGroup_Params resultSlotGroup = null;

            for (int i = 0; i < _islandPOISSlots_Params.Count; i++)
            {
                WorldObjectID leftBorderOfNextGroup = i == _islandPOISSlots_Params.Count - 1
                    ? WorldObjectID.LOOTBOXES
                    : _islandPOISSlots_Params[i + 1].POISLOTID;
                if (worldObjectID >= _islandPOISSlots_Params[i].POISLOTID 
                    && worldObjectID < leftBorderOfNextGroup)
                {
                    resultSlotGroup = _islandPOISSlots_Params[i];
                    break;
                }
            }

            return resultSlotGroup;
        }


        public override void Init(WorldObjectMarker marker)
        {
            base.Init(marker);

            FloatingOriginMC.OnOriginUpdate += UpdateGridPosition;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Pairs with the subscription in Init; without it the static event would keep calling
            // back into this disabled island.
            FloatingOriginMC.OnOriginUpdate -= UpdateGridPosition;
        }

        /// <summary>
        /// Stores the graph that UpdateGridPosition relocates; origin updates are ignored until
        /// this is called.
        /// </summary>
        public void AddGridGraph(GridGraph gridGraph)
        {
            _gridGraph = gridGraph;
        }

        public void OnValidate()
        {
            for (var id = WorldObjectID.POI_ONISLANDS_FORTS; id < WorldObjectID.TotalPOI_OnIslandSlotGroups; id++)
            {
                // An ID qualifies only if it is a named enum member, all its letters are upper
                // case and no group exists for it yet, so running validation again never adds a
                // duplicate group.
                if (Enum.IsDefined(typeof(WorldObjectID), id)
                 && id.ToString().Count(char.IsLetter) == id.ToString().Count(char.IsUpper)
                 && _islandPOISSlots_Params.FirstOrDefault(t => t.POISLOTID == id) == null)
                {
                    _islandPOISSlots_Params.Add(new Island_POI_SlotGroup_Params(id, this));
                }
            }

            // Sorting restores the ascending order GetSlotGroup needs, also after groups were
            // added or reordered in the Inspector.
            _islandPOISSlots_Params.Sort((a, b) => a.POISLOTID.CompareTo(b.POISLOTID));
            
            // Rebuilt from the child components on each validation, so the list mirrors the
            // current hierarchy instead of piling up entries.
            _terrainOnMapPresenters.Clear();
            _terrainOnMapPresenters.AddRange(GetComponentsInChildren<TerrainOnMapPresenter>());
        }
        
        private void UpdateGridPosition(Vector3 newOrigin)
        {
            if (_gridGraph == null)
                return;
             
            // Moves the graph's nodes to the island's current transform position with identity
            // rotation and unchanged node size, so the graph follows the island after each origin
            // update.
            _gridGraph.RelocateNodes(transform.position, Quaternion.identity, _gridGraph.nodeSize);
        }
    }
}
