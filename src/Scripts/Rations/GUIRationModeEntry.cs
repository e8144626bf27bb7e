/*
 * Button entry for one ration mode. Init stores the mode ID, the click callback, the icon and the
 * tooltip text, and OnClick passes the stored ID to that callback, so Init must run before any
 * click. UpdateAvailability switches every child button at once. Held disposables are disposed and
 * the list is cleared when the object is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Rations
{
    public class GUIRationModeEntry : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Tooltip _tooltip;
        
        private List<IDisposable> _disposables = new List<IDisposable>();
        private ShipResources.ShipResourcesHolder _shipResourcesHolder;
        private Button[] _buttons;
        private Action<RationModeID> _onClick;
        
        public RationModeID RationModeID { get; private set; }
        public RectTransform RectTransform { get; private set; }

        private void Awake()
        {
            // Buttons are collected once at Awake. By default GetComponentsInChildren skips
            // inactive children, so a button that is inactive at this moment is never toggled.
            _buttons = GetComponentsInChildren<Button>();
            RectTransform = GetComponent<RectTransform>();
            // The icon is enabled only when a sprite is already assigned at Awake. The sprite set
            // later by Init does not change this flag.
            _icon.enabled = _icon.sprite;
        }

        private void OnDisable()
        {
            _disposables.DisposeAndClear();
        }

        public void Init(RationModeParams rationModeParams, Action<RationModeID> onClick)
        {
            RationModeID = rationModeParams.RationModeID;
            _onClick = onClick;
            _icon.sprite = rationModeParams.Sprite;
            _tooltip.TooltipData.Header = rationModeParams.Name;
            _tooltip.TooltipData.Body = rationModeParams.Description;
        }

        public void UpdateAvailability(bool v)
        {
            for (int i = 0; i < _buttons.Length; i++) _buttons[i].interactable = v;
        }

        public void OnClick() => _onClick(RationModeID);
    }
}
