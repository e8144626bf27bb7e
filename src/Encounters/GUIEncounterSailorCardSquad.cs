/*
 * Extends the sailor card for squad slots with a selection marker and two item slots tied to the
 * sailor's assigned items. Init must run before SetSailor. It stores the slot ID, the ship
 * resource holder used to resolve item IDs, and the callback for item clicks, then wires and
 * empties both slots. Item IDs from the sailor are looked up in the ship's resource collection and
 * pushed into the matching slot. Clicks on a slot are ignored unless the sailor is in condition. A
 * left click reports the slot's RectTransform and this card's squad slot ID.
 */
using ShipResources;
using System;
using Interactables;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Encounters
{
    public class GUIEncounterSailorCardSquad : GUIEncounterSailorCard
    {
        [SerializeField] private Image _selection;
        [SerializeField] private GUIEncounterItemSlot _itemFirst = null;
        [SerializeField] private GUIEncounterItemSlot _itemSecond = null;


        /// <summary>
        /// Index of the slot clicked last: 0 for the first item slot, 1 for the second.
        /// </summary>
        private int _lastItemSlotClickedID;
        private ShipResourcesHolder _shipResourcesHolder;
        private Action<RectTransform, int> _onItemLeftClick;

        public int SquadSlotID { get; private set; }

        public void Init(int squadSlotID, ShipResourcesHolder shipResourcesHolder, Action<RectTransform, int> onItemLeftClick)
        {
            SquadSlotID = squadSlotID;
            _shipResourcesHolder = shipResourcesHolder;
            _onItemLeftClick = onItemLeftClick;
            _itemFirst.Init(shipResourcesHolder, OnItem1LeftClick, OnItem1RightClick);
            _itemSecond.Init(shipResourcesHolder, OnItem2LeftClick, OnItem2RightClick);
            _itemFirst.AssignResource(null);
            _itemSecond.AssignResource(null);
        }

        public override void SetSailor(EncounterSailor sailor)
        {
            // The base call already runs the overridden HandleSailorSubscriptions below, so the
            // item subscriptions exist before the slots are shown.
            base.SetSailor(sailor);
            // Item slots are shown only when there is an encounter sailor whose inner sailor is
            // set.
            _itemFirst.Show(sailor != null && sailor.Sailor);
            _itemSecond.Show(sailor != null && sailor.Sailor);
        }

        protected override void HandleSailorSubscriptions()
        {
            base.HandleSailorSubscriptions();
            if (Sailor != null)
            {
                Sailor.IsInActiveGroup.Subscribe(x =>
                {
                    _selection.enabled = x;
                }).AddTo(_disposables);
                Sailor.AssignedItem_First.Subscribe(x =>
                {
                    OnItemIDChanged(x, _itemFirst.AssignResource);
                }).AddTo(_disposables);
                Sailor.AssignedItem_Second.Subscribe(x =>
                {
                    OnItemIDChanged(x, _itemSecond.AssignResource);
                }).AddTo(_disposables);
            }
            else
            {
                // An empty slot forces the portrait active, since no condition subscription drives
                // it.
                _sailorPortrait.SetActiveState(true);
            }
        }

        private void OnItemIDChanged(InteractableObjectID resourceID, Action<ResourceInCollection> assignResource)
        {
            // List.Find yields null when no resource matches, and that null is what the slot
            // receives.
            ResourceInCollection resourceToAssign =
                            _shipResourcesHolder.ResourcesCollection.Resources.Find(
                                t => t.InteractableObjectType == resourceID);
            assignResource.Invoke(resourceToAssign);
        }

        public void UpdateItems()
        {
            if (Sailor == null || Sailor.Sailor == null)
            {
                return;
            }

            // Undefined maps straight to null; other IDs go through the same lookup as
            // OnItemIDChanged.
            _itemFirst.AssignResource(Sailor.AssignedItem_First.Value == InteractableObjectID.Undefined ? null : _shipResourcesHolder.ResourcesCollection.Resources.Find(
                    t => t.InteractableObjectType == Sailor.AssignedItem_First.Value));
            _itemSecond.AssignResource(Sailor.AssignedItem_Second.Value == InteractableObjectID.Undefined ? null : _shipResourcesHolder.ResourcesCollection.Resources.Find(
                     t => t.InteractableObjectType == Sailor.AssignedItem_Second.Value));
        }

        private void OnItem1LeftClick(InteractableObjectID resourceID)
        {
            // Left clicks on an out-of-condition sailor do nothing, so no callback fires for them.
            if (!Sailor.Sailor.SailorStats.InCondition.Value)
            {
                return;
            }

            _lastItemSlotClickedID = 0;
            _onItemLeftClick.Invoke(_itemFirst.RectTransform, SquadSlotID);
        }

        private void OnItem2LeftClick(InteractableObjectID resourceID)
        {
            if (!Sailor.Sailor.SailorStats.InCondition.Value)
            {
                return;
            }

            _lastItemSlotClickedID = 1;
            _onItemLeftClick.Invoke(_itemSecond.RectTransform, SquadSlotID);
        }
        private void OnItem1RightClick(InteractableObjectID resourceID)
        {
            if (!Sailor.Sailor.SailorStats.InCondition.Value)
            {
                return;
            }

            _lastItemSlotClickedID = 0;
        }

        private void OnItem2RightClick(InteractableObjectID resourceID)
        {
            if (!Sailor.Sailor.SailorStats.InCondition.Value)
            {
                return;
            }

            _lastItemSlotClickedID = 1;
        }
    }
}
