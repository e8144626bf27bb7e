/*
 * Shows one ship resource as a selectable slot. Init wires in the ship resource store and the
 * click callbacks. AssignResource binds a resource, or clears the slot when given null, and
 * subscribes to that resource's ship stock. Each stock or squad change recomputes the amount still
 * free once squad assignments are taken off. That free amount sets IsAvailable, which enables the
 * slot's buttons and gates left clicks. Subscriptions are kept in a list that is disposed on
 * disable or when the slot is cleared.
 */
using System;
using System.Collections.Generic;

using Interactables;

using Quests;

using ShipResources;

using TMPro;

using UniRx;

using UnityEngine;
using UnityEngine.UI;

namespace Encounters
{
    public class GUIEncounterItemSlot : MonoBehaviour
    {
        [SerializeField] Image _icon;
        [SerializeField] Sprite _defaultSprite;
        [SerializeField] TextMeshProUGUI _amountAvailable;
        [SerializeField] CanvasGroup _canvasGroup;
        [SerializeField] Tooltip _tooltip;

        ShipResourcesHolder _shipResourcesHolder;
        ResourceInCollection _resourceInCollection;
        Button[] _buttons;

        /// <summary>
        /// Number of this resource already taken by squad members; it is subtracted from ship stock
        /// to get the free amount.
        /// </summary>
        int _itemsAssignedInSquad;

        List<IDisposable> _disposables = new List<IDisposable>();
        Action<InteractableObjectID> _onLeftClick;
        Action<InteractableObjectID> _onRightClick;

        public bool IsAvailable { get; private set; }
        public InteractableObjectID ResourceID { get; private set; }
        public RectTransform RectTransform { get; private set; }

        /// <summary>
        /// Holds the result of the quest step call; once it is true, later assignments no longer
        /// call the quest step.
        /// </summary>
        bool _goalCompleted_AssignExpeditionItem;

        void Awake()
        {
            _buttons = GetComponentsInChildren<Button>();
            RectTransform = GetComponent<RectTransform>();
        }

        void OnDisable()
        {
            _disposables.DisposeAndClear();
        }

        public void Init(ShipResourcesHolder shipResourcesHolder, Action<InteractableObjectID> onLeftClick, Action<InteractableObjectID> onRightClick)
        {
            _shipResourcesHolder = shipResourcesHolder;
            _onLeftClick = onLeftClick;
            _onRightClick = onRightClick;

            // A slot that has a right-click handler hides its amount text.
            if (onRightClick != null)
            {
                _amountAvailable.enabled = false;
            }

            _icon.sprite = _defaultSprite;
        }

        public void AssignResource(ResourceInCollection resourceInCollection)
        {
            if (!_goalCompleted_AssignExpeditionItem)
            {
                if (resourceInCollection != null)
                {
                    if (resourceInCollection.ResourceOptions.CanTakeInExpedition)
                    {
                        _goalCompleted_AssignExpeditionItem = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_AssignExpeditionItem);
                    }
                }
            }

            _resourceInCollection = resourceInCollection;
            ResourceID = _resourceInCollection?.InteractableObjectType ?? InteractableObjectID.None;

            _icon.sprite = _resourceInCollection?.ResourceOptions.Sprite;

            if (_resourceInCollection != null)
            {
                // Every change to the ship's stock of this resource recomputes the free amount and
                // the button state.
                _shipResourcesHolder.AllResourcesAmount[_resourceInCollection.InteractableObjectType].Subscribe(x => {
                    OnAmountChanged();
                }).AddTo(_disposables);

                _tooltip.TooltipData.Header = _resourceInCollection.ResourceOptions.Name;
                // Body is set only when the resource has a SailorInEncounter assignment; otherwise
                // it keeps whatever text it held before.
                foreach (var item in resourceInCollection.ResourceOptions.ItemAssignments)
                {
                    if (item.ItemAssignmentID == ItemAssignmentID.SailorInEncounter)
                    {
                        _tooltip.TooltipData.Body = resourceInCollection.ResourceOptions.Description != null ? resourceInCollection.ResourceOptions.Description : "";
                    }
                }
            }
            else
            {
                // Clearing the slot drops its stock subscriptions, so later stock changes no
                // longer touch it.
                _disposables.DisposeAndClear();

                _tooltip.TooltipData.Header = string.Empty;
                _tooltip.TooltipData.Body = string.Empty;
            }

            UpdateVisualState();
        }

        public void OnAmountChanged()
        {
            // Example: 5 in stock with 2 assigned in the squad gives 3 free; 2 in stock with 2
            // assigned gives 0, so IsAvailable becomes false.
            int availableAmount = _shipResourcesHolder.AllResourcesAmount[_resourceInCollection.InteractableObjectType].Value - _itemsAssignedInSquad;
            _amountAvailable.text = $"{availableAmount}";
            IsAvailable = availableAmount > 0;

            UpdateVisualState();
        }

        public void OnAmountChangedInSquad(int itemsCountInSquad)
        {
            // With zero ship stock the squad count is treated as 0, so the slot shows 0 rather
            // than a negative amount.
            _itemsAssignedInSquad = _shipResourcesHolder.AllResourcesAmount[_resourceInCollection.InteractableObjectType].Value > 0 ? itemsCountInSquad : 0;
            OnAmountChanged();
        }

        void UpdateVisualState()
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                // An empty slot (None) stays clickable and gets the default sprite; a bound slot
                // is clickable only while IsAvailable is true.
                _buttons[i].interactable = IsAvailable || ResourceID == InteractableObjectID.None;
                if (ResourceID == InteractableObjectID.None)
                {
                    _icon.sprite = _defaultSprite;
                }
            }
        }

        public void Show(bool v)
        {
            _canvasGroup.SetVisibility(v);
        }

        public void OnLeftClick()
        {
            // Slots that have a right-click handler pass left clicks through even when nothing is
            // free; other slots do so only when something is free.
            if (_onRightClick != null || IsAvailable)
                _onLeftClick?.Invoke(ResourceID);
        }

        public void OnRightClick()
        {
            _onRightClick?.Invoke(ResourceID);
        }
    }
}
