/*
 * One clickable working-mode button: Init fills its icon and tooltip from a WorkingModeParams and
 * stores a callback, and OnClick passes the entry's WorkingModeID to that callback.
 */
using UnityEngine;
using UnityEngine.UI;  
using System.Collections.Generic;
using System;

namespace WorkingMode
{
    public class GUIWorkingModeEntry : MonoBehaviour
    {
        public WorkingModeID WorkingModeID { get; private set; }
        public RectTransform RectTransform { get; private set; }

        [SerializeField] private Image _icon;
        [SerializeField] private Tooltip _tooltip;

        private System.Action<WorkingModeID> _onClick;

        private List<IDisposable> _disposables = new List<IDisposable>();

        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
            // The sprite converts to bool through Unity's object check, so the icon is enabled
            // only if a sprite is already assigned at Awake.
            _icon.enabled = _icon.sprite;
        }

        private void OnDisable()
        {
            _disposables.DisposeAndClear();
        }

        public void Init(WorkingModeParams workingModeParams, Action<WorkingModeID> onClick)
        {
            WorkingModeID = workingModeParams.WorkingModeID;
            _onClick = onClick;

            _icon.sprite = workingModeParams.Sprite;

            _tooltip.TooltipData.Header = workingModeParams.Name;
            _tooltip.TooltipData.Body = workingModeParams.Description;
        }

        public void OnClick()
        {
            // Init must run first; before that _onClick is null.
            _onClick(WorkingModeID);
        }
    }
}
