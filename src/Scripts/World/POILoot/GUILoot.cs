/*
 * Loot screen that shows one entry for each experience, sailor or resource reward, placed under a
 * shared root. Init must be called before AddResource, because resource entries look up their
 * icons in the stored resources collection. Take and Discard raise their event, destroy every
 * spawned entry, clear the list and hide the screen, so the next loot starts empty.
 */
using Combat.Naval;
using Sailors;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace POILoot
{
    public class GUILoot : ScreenGUI
    {
        public event Action OnTakeLoot = delegate { };
        public event Action OnDiscardLoot = delegate { };

        [SerializeField] private GUILootEntry _resourceLootEntryPrefab;
        [SerializeField] private GUILootExpEntry _expLootEntryPrefab;
        [SerializeField] private GUISailorPortrait _sailorLootEntryPrefab;

        [SerializeField] private RectTransform _lootRoot;

        private ShipResources.ResourcesCollectionSO _resourcesCollection;
       
        /// <summary>
        /// The GameObjects of every entry spawned since the last Take or Discard, kept so they can
        /// be destroyed together.
        /// </summary>
        private List<GameObject> _lootEntries = new List<GameObject>();

        public void Init(ShipResources.ResourcesCollectionSO resourcesCollection)
        {
            _resourcesCollection = resourcesCollection;
        }

        public void AddExpLoot(ushort exp)
        {
            // The ushort amount widens implicitly to the int that the entry's Init accepts.
            var go = Instantiate(_expLootEntryPrefab, _lootRoot);
            go.Init(exp);
            _lootEntries.Add(go.gameObject);
        }

        public void AddSailor(Sailor sailor)
        {
            var go = Instantiate(_sailorLootEntryPrefab, _lootRoot);
            go.TogglePortrait(sailor);           
            _lootEntries.Add(go.gameObject);
        }

        public void AddResource(Interactables.InteractableObjectID resourceID, int amount)
        {
            var go = Instantiate(_resourceLootEntryPrefab, _lootRoot);
            // Uses the first collection entry whose type matches the resource ID, and passes its
            // icon options to the new Resource.
            var iconsTable = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == resourceID).ResourceOptions; //icons
            go.Init(new ShipResources.Resource(iconsTable, resourceID, amount));
            _lootEntries.Add(go.gameObject);
        }

        public void Take()
        {            
            // The event is raised before the entries are destroyed, so listeners run while the
            // screen still shows the loot.
            OnTakeLoot();
            _lootEntries.ForEach(t => Destroy(t));
            _lootEntries.Clear();
            Hide();
        }
        public void Discard()
        {            
            OnDiscardLoot(); 
            _lootEntries.ForEach(t => Destroy(t));
            _lootEntries.Clear();
            Hide();
        }
    }
}
