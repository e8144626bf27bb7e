/*
 * Asset with the loot settings for world points of interest: the sailor background to recruit, a
 * fixed log reward, and weighted resource tables for barrels and chests. LootSelector reads these
 * settings when a loot box is clicked.
 */
using Interactables;
using System.Collections.Generic;
using UnityEngine;

namespace POILoot
{
    [CreateAssetMenu (menuName = "SO/POI Loot data")]
    public class LootData : ScriptableObject
    {

        /// <summary>
        /// Defaults to the Beggar background; LootSelector uses it for a sailor rescued from a
        /// raft.
        /// </summary>
        [SerializeField] private GameSetup.SailorBackgroundID _sailorBackgroundID = GameSetup.SailorBackgroundID.Beggar;
        public GameSetup.SailorBackgroundID SailorBackgroundID { get { return _sailorBackgroundID; } }

        [SerializeField] private InteractableObjectID _logID;
        public InteractableObjectID LogID { get { return _logID; } }

        /// <summary>
        /// A log reward always gives exactly this amount; no randomness is applied.
        /// </summary>
        [SerializeField] private int _logAmount;
        public int LogAmount { get { return _logAmount; } }

        /// <summary>
        /// Weighted table that LootSelector walks cumulatively; one entry is picked for each opened
        /// barrel.
        /// </summary>
        [SerializeField] private List<POILootResourceData> _resourcesInBarrel = new List<POILootResourceData>(); 
        public List<POILootResourceData> ResourcesInBarrel { get { return _resourcesInBarrel; } }

        [SerializeField] private List<POILootResourceData> _resourcesInChest = new List<POILootResourceData>();
        public List<POILootResourceData> ResourcesInChest { get { return _resourcesInChest; } }
    }
}
