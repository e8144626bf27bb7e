/*
 * A ship equipment slot button that shows a resource's icon, its tooltip and how many units are
 * still free. It has two roles. Inside GUIShipEquipmentItemsSlotsGroup, Init gets a right-click
 * handler and the amount text is hidden. In GUIShipEquipmentItemsSelectionPanel, the right-click
 * handler is null. AssignResource sets the shown resource and subscribes to its amount in the ship
 * holder. Each amount change recomputes availability, which enables or disables the cached child
 * buttons.
 */
using System;
using System.Collections.Generic;
using Interactables;
using ShipResources;
using Quests;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Crew.View
{
    public class GUIShipEquipmentItemSlot : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _amountAvailable;
        [SerializeField] private Tooltip _tooltip;
        
        /// <summary>
        /// Holds the subscriptions to resource amounts; they are disposed when the slot is emptied
        /// and whenever the component is disabled.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();
        private ShipResourcesHolder _shipResourcesHolder;
        private ResourceInCollection _resourceInCollection;

        private Button[] _buttons;
        
        /// <summary>
        /// Units of this resource already taken by ship slots; they are subtracted from the
        /// holder's amount to get what is still available.
        /// </summary>
        private int _itemsAssignedInShip;
        private bool _isAvailable;

        private ItemAssignmentID _itemAssignmentID;

        private System.Action<GUIShipEquipmentItemSlot> _onLeftClick;
        private System.Action<GUIShipEquipmentItemSlot> _onRightClick;

        public InteractableObjectID ResourceID { get; private set; }
        public int SlotIDInGroup { get; private set; }
        public RectTransform RectTransform { get; private set; }
        
        /// <summary>
        /// Becomes true once the cotton sails quest step call returns true, after which that step
        /// is no longer iterated.
        /// </summary>
        bool _goalCompleted_AssignCottonSails;

        private void Awake()
        {
            // The buttons are cached only here, so UpdateVisualState affects only the buttons that
            // existed at Awake.
            _buttons = GetComponentsInChildren<Button>();
            RectTransform = GetComponent<RectTransform>();
            _icon.enabled = _icon.sprite != null ? true : false;
        }

        private void OnDisable()
        {
            _disposables.DisposeAndClear();
        }

        public void Init(ItemAssignmentID itemAssignmentID, ShipResourcesHolder shipResourcesHolder, System.Action<GUIShipEquipmentItemSlot> onLeftClick, System.Action<GUIShipEquipmentItemSlot> onRightClick, int slotIDInGroup)
        {
            _itemAssignmentID = itemAssignmentID;
            _shipResourcesHolder = shipResourcesHolder;
            _onLeftClick = onLeftClick;
            _onRightClick = onRightClick;
            SlotIDInGroup = slotIDInGroup;

            if (onRightClick != null && _amountAvailable)         //supplies
                _amountAvailable.enabled = false;

            _icon.enabled = _icon.sprite != null ? true : false;
        }

        public void AssignResource(ResourceInCollection resourceInCollection)
        {
            if (!_goalCompleted_AssignCottonSails && resourceInCollection != null && resourceInCollection.InteractableObjectType == Interactables.InteractableObjectID.CottonSails)
            {
                _goalCompleted_AssignCottonSails = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_AssignCottonSails);
            }

            _resourceInCollection = resourceInCollection;
            ResourceID = _resourceInCollection?.InteractableObjectType ?? InteractableObjectID.None;

            _icon.sprite = _resourceInCollection?.ResourceOptions.Sprite;
            _icon.enabled =_icon.sprite != null ? true : false;

            if (_resourceInCollection != null)
            {
                // The tooltip is cleared first. The body is filled only if the resource lists this
                // slot's assignment ID; otherwise it stays empty.
                _tooltip.TooltipData.Header = string.Empty;
                _tooltip.TooltipData.Body = string.Empty;
                _shipResourcesHolder.AllResourcesAmount[_resourceInCollection.InteractableObjectType].Subscribe(x => OnAmountChanged()).AddTo(_disposables);
                _tooltip.TooltipData.Header = _resourceInCollection.ResourceOptions.Name;
                foreach (ItemAssignmentWrapper wrapper in resourceInCollection.ResourceOptions.ItemAssignments)
                {
                    if (wrapper.ItemAssignmentID == _itemAssignmentID)
                    {
                        _tooltip.TooltipData.Body = resourceInCollection.ResourceOptions.Description ?? "";
                    }
                }   
            }
            else
            {
                // An empty slot drops its amount subscriptions and its tooltip text. Because
                // ResourceID is then None, UpdateVisualState keeps its buttons clickable.
                _disposables.DisposeAndClear();
                _tooltip.TooltipData.Header = string.Empty;
                _tooltip.TooltipData.Body = string.Empty;
            }

            UpdateVisualState();
        }

        public void OnAmountChanged()
        {
            // Available equals the holder amount minus the units already in ship slots. With 5
            // held and 2 assigned it shows "3" and enables the buttons; with 2 held and 2 assigned
            // it shows "0" and disables them.
            int amount = _shipResourcesHolder.AllResourcesAmount[_resourceInCollection.InteractableObjectType].Value - _itemsAssignedInShip;

            _amountAvailable.text = $"{amount}";
            _isAvailable = amount > 0;

            UpdateVisualState();
        }

        public void OnAmountChangedInShip(int itemsCountInShip)
        {
            // The assigned count is ignored while the holder has none of the resource, so the
            // available amount becomes 0 instead of going negative.
            _itemsAssignedInShip = _shipResourcesHolder.AllResourcesAmount[_resourceInCollection.InteractableObjectType].Value > 0 ? itemsCountInShip : 0;
            OnAmountChanged();
        }

        private void UpdateVisualState()
        {
            for (var i = 0; i < _buttons.Length; i++)
            {
                // Empty slots stay clickable so that an item can still be chosen for them.
                _buttons[i].interactable = _isAvailable || ResourceID == InteractableObjectID.None;
            }
        }

        public void OnLeftClick()
        {
            // Group slots, which have a right-click handler, always forward left clicks; panel
            // entries forward them only while units are available.
            if (_onRightClick != null || _isAvailable)
                _onLeftClick?.Invoke(this);
        }

        public void OnRightClick()
        {
           _onRightClick?.Invoke(this);
        }
    }
}
