/*
 * Pop-up list of items a sailor can take on an expedition, opened from a sailor card's item slot.
 * Init creates one slot per resource flagged CanTakeInExpedition and hides a slot whenever the
 * ship's amount for it drops to zero. Show must run before a pick. It records which sailor and
 * which of their two item slots asked, hides items the sailor already wants in either slot, and
 * toggles or opens the panel. A pick then writes the desired item into that remembered slot and
 * hides the panel.
 */
using Interactables;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Encounters
{
    public class GUIEncountersItemsSelectionPanel : ScreenGUI
    {
        [SerializeField] private GUIEncounterItemSlot _itemSlotPrefab;
        [SerializeField] private RectTransform _itemsRoot;
        private ShipResources.ShipResourcesHolder _shipResourcesHolder;
        private RectTransform _lastSailorItemRectLeftClicked;
        private ReactiveDictionary<ushort, EncounterSailor> _allSailors;
        private ushort _lastSailorID;
        private int _lastItemSlotID;
        public int LastSquadSlotIDOpenedPanel { get; private set; }
        public List<GUIEncounterItemSlot> Items { get; private set; } = new List<GUIEncounterItemSlot>();

        public void Init(ShipResources.ShipResourcesHolder shipResourcesHolder, ref ReactiveDictionary<ushort, EncounterSailor> allSailors)
        {
            _shipResourcesHolder = shipResourcesHolder;
            _allSailors = allSailors;
            for (int i = 0; i < _shipResourcesHolder.ResourcesCollection.Resources.Count; ++i)
            {
                var invItem = _shipResourcesHolder.ResourcesCollection.Resources[i];
                if (invItem.ResourceOptions.CanTakeInExpedition)
                {
                    GUIEncounterItemSlot item = Instantiate(_itemSlotPrefab, _itemsRoot);
                    item.Init(_shipResourcesHolder, OnItemLeftClick, null);
                    item.AssignResource(invItem);
                    Items.Add(item);
                    var itemID = _shipResourcesHolder.ResourcesCollection.Resources[i].InteractableObjectType;
                    // AddTo(this) ties each amount subscription to this component's lifetime.
                    _shipResourcesHolder.AllResourcesAmount[itemID].Subscribe(x =>
                    {
                        OnResourceAvailabilityUpdate(itemID, x);
                    }).AddTo(this);
                }
            }
        }

        private void OnResourceAvailabilityUpdate(InteractableObjectID itemID, int amount)
        {
            var itemSlot = Items.Find(t => t.ResourceID == itemID);
            // Amounts of zero or below hide the slot.
            itemSlot.gameObject.SetActive(amount > 0);
            itemSlot.OnAmountChanged();
        }

        public void Show(RectTransform forSlot, ushort sailorID, int itemSlotID)
        {
            List<InteractableObjectID> itemsToDisable = new List<InteractableObjectID>();
            if (_allSailors[sailorID].DesiredItem_First != InteractableObjectID.Undefined)
            {
                itemsToDisable.Add(_allSailors[sailorID].DesiredItem_First);
            }

            if (_allSailors[sailorID].DesiredItem_Second != InteractableObjectID.Undefined)
            {
                itemsToDisable.Add(_allSailors[sailorID].DesiredItem_Second);
            }
            // Every slot is refreshed and shown only if available before the sailor's desired
            // items are hidden, so the hiding step wins.
            for (var j = 0; j < Items.Count; ++j)
            {
                Items[j].OnAmountChanged();
                Items[j].gameObject.SetActive(Items[j].IsAvailable);
            }
            int i = 0;
            while (i < itemsToDisable.Count)
            {
                Items.Find(t => t.ResourceID == itemsToDisable[i]).gameObject.SetActive(false);
                ++ i;
            }

            // A repeated click from the same item slot toggles the panel; a click from another
            // slot calls Show instead.
            if (forSlot == _lastSailorItemRectLeftClicked)
            {
                ToggleShow();
            }
            else
            {
                Show();
            }

            // These values are stored after the panel is shown, and they are what OnItemLeftClick
            // reads later.
            _lastSailorItemRectLeftClicked = forSlot;
            _lastSailorID = sailorID;
            _lastItemSlotID = itemSlotID;
        }

        private void OnItemLeftClick(InteractableObjectID resourceID)
        {
            // A value of 0 writes the first desired item and 1 writes the second; any other value
            // only hides the panel.
            if (_lastItemSlotID == 0)
            {
                _allSailors[_lastSailorID].SetDesiredItem_First(resourceID);
            }

            if (_lastItemSlotID == 1)
            {
                _allSailors[_lastSailorID].SetDesiredItem_Second(resourceID);
            }
            Hide();
        }
    }
}
