/*
 * A pop-up list of the ship resources that fit one item assignment. Choosing an entry writes its
 * ID into the reactive item list at the slot index the panel was opened for, then hides the panel.
 * Entries whose amount falls to zero are hidden.
 */
using System.Collections.Generic;
using Interactables;
using ShipResources;
using UniRx;
using UnityEngine;

namespace Crew.View
{
    public class GUIShipEquipmentItemsSelectionPanel : ScreenGUI
    {
        [SerializeField] private GUIShipEquipmentItemSlot _itemSlotPrefab;
        [SerializeField] private RectTransform _itemsRoot;

        private ShipResourcesHolder _shipResourcesHolder;

        public List<GUIShipEquipmentItemSlot> Items { get; private set; } = new List<GUIShipEquipmentItemSlot>();

        private RectTransform _lastSailorItemRectLeftClicked;

        public int LastSquadSlotIDOpenedPanel { get; private set; }

        private List<UniRx.ReactiveProperty<Interactables.InteractableObjectID>> _items;

        public void Init(ItemAssignmentID itemAssignmentID, ShipResourcesHolder shipResourcesHolder, List<UniRx.ReactiveProperty<Interactables.InteractableObjectID>> items)
        {
            _shipResourcesHolder = shipResourcesHolder;
            _items = items;

            // Creates one entry for each resource whose options contain the assignment ID. Entries
            // get no right-click handler and slot ID -1, so they behave as panel entries.
            for (var i = 0; i < _shipResourcesHolder.ResourcesCollection.Resources.Count; i++)
            {
                ResourceInCollection resource = _shipResourcesHolder.ResourcesCollection.Resources[i];
                if (resource.ResourceOptions.ContainsItemAssignmentID(itemAssignmentID))
                {
                    GUIShipEquipmentItemSlot itemSlot = Instantiate(_itemSlotPrefab, _itemsRoot);
                    itemSlot.Init(itemAssignmentID, _shipResourcesHolder, OnItemLeftClick, null, -1);
                    itemSlot.AssignResource(resource);

                    Items.Add(itemSlot);

                    InteractableObjectID itemID = _shipResourcesHolder.ResourcesCollection.Resources[i].InteractableObjectType;
                    // The subscription lasts as long as this panel's GameObject and keeps each
                    // entry's visibility in step with its resource amount.
                    _shipResourcesHolder.AllResourcesAmount[itemID].Subscribe(x => OnResourceAvailabilityUpdate(itemID, x)).AddTo(this);
                }
            }
        }

        private void OnResourceAvailabilityUpdate(InteractableObjectID itemID, int amount)
        {
            // Only the first entry for the resource is updated; if there is no match, nothing
            // happens.
            GUIShipEquipmentItemSlot guiItem = Items.Find(t => t.ResourceID == itemID);
            if (guiItem != null)
            {
                guiItem.gameObject.SetActive(amount > 0);
                guiItem.OnAmountChanged();
            }
        }

        public void Show(RectTransform forSlot, int squadSlotID)
        {
            // Clicking the same slot again toggles the panel, while a different slot opens it.
            if (forSlot == _lastSailorItemRectLeftClicked)
                ToggleShow();
            else
                Show();
        
            _lastSailorItemRectLeftClicked = forSlot;
            // A value of -1 records that the panel ended up closed.
            LastSquadSlotIDOpenedPanel = IsActive ? squadSlotID : -1;
        }

        private void OnItemLeftClick(GUIShipEquipmentItemSlot guiShipEquipmentItemSlot)
        {
            // If GUIShipEquipmentItemsSlotsGroup was given this same list, its subscription
            // assigns the chosen resource to that group slot and runs its recalc callback.
            _items[LastSquadSlotIDOpenedPanel].Value = guiShipEquipmentItemSlot.ResourceID;

            Hide();
        }
    }
}
