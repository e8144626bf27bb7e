/*
 * Binds a fixed, Inspector-assigned set of equipment slots for one item assignment to a list of
 * reactive item IDs, matched to slots by index. When an ID changes, the matching slot shows that
 * resource and a recalc callback runs. A left click on a slot opens the shared selection panel
 * next to it.
 */
using System.Collections.Generic;
using Interactables;
using ShipResources;
using UniRx;
using UnityEngine;

namespace Crew.View
{
    [System.Serializable]
    public class GUIShipEquipmentItemsSlotsGroup
    {
        [SerializeField] private ShipResources.ItemAssignmentID _itemAssignmentID;
        [SerializeField] private List<GUIShipEquipmentItemSlot> _itemSlots;

        private GUIShipEquipmentItemsSelectionPanel _selectionPanel;
        private ShipResourcesHolder _shipResourcesHolder;

        private System.Action _recalcCallback;

        private List<UniRx.ReactiveProperty<Interactables.InteractableObjectID>> _items;

        public ShipResources.ItemAssignmentID ItemAssignmentID => _itemAssignmentID;
        public List<GUIShipEquipmentItemSlot> ItemSlots => _itemSlots;

        public void Init(GUIShipEquipmentItemsSelectionPanel selectionPanel, ShipResourcesHolder shipResourcesHolder, List<UniRx.ReactiveProperty<Interactables.InteractableObjectID>> items, System.Action recalcCallback)
        {
            _selectionPanel = selectionPanel;
            _shipResourcesHolder = shipResourcesHolder;
            _items = items;
            _recalcCallback = recalcCallback;


            // The items list must have at least as many entries as there are slots, because slot i
            // reads _items[i].
            for (var i = 0; i < _itemSlots.Count; i++)
            {
                _itemSlots[i].Init(_itemAssignmentID, shipResourcesHolder, OnLeftClick, OnRightClick, i);

                GUIShipEquipmentItemSlot itemSlot = _itemSlots[i];
                // A UniRx ReactiveProperty emits its current value on subscribe, so during Init
                // each slot is filled and the recalc callback runs once per slot.
                _items[i].Subscribe(x => OnItemIDChanged(x, itemSlot)).AddTo(selectionPanel);
            }
        }

        private void OnItemIDChanged(InteractableObjectID interactableObjectID, GUIShipEquipmentItemSlot guiShipEquipmentItemSlot)
        {
            // An ID with no matching resource, such as None, gives null, which empties the slot.
            ResourceInCollection resourceInCollection = _shipResourcesHolder.ResourcesCollection.Resources.Find(t => t.InteractableObjectType == interactableObjectID);
            guiShipEquipmentItemSlot.AssignResource(resourceInCollection);

            _recalcCallback.Invoke();
        }

        private void OnLeftClick(GUIShipEquipmentItemSlot guiShipEquipmentItemSlot)
        {
            // Places the panel half a slot width to the right of the slot; for example, an 80-wide
            // slot shifts it by 40 on x.
            _selectionPanel.VisualsRect.position = guiShipEquipmentItemSlot.RectTransform.position + new Vector3(guiShipEquipmentItemSlot.RectTransform.rect.width * 0.5f, 0, 0);
            _selectionPanel.Show(guiShipEquipmentItemSlot.RectTransform, guiShipEquipmentItemSlot.SlotIDInGroup);
        }

        private void OnRightClick(GUIShipEquipmentItemSlot guiShipEquipmentItemSlot)
        {
        }
    }
}
