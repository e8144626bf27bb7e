/*
 * Drives one node of the captain skill tree UI: its icon, tooltip, clickable button and glow. The
 * parameter-only Init fills in the icon and tooltip without binding any state. The full Init
 * subscribes to the skill's available and received states and to the captain's skill point
 * changes, and each of these recomputes the same three-way look. Clicks are forwarded to the
 * supplied callback with the bound skill. Reactive subscriptions are kept in a list and released
 * on rebind, on destroy, and once the skill is received.
 */
using System;
using System.Collections.Generic;
using UIMisc;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace CaptainSkills
{
    public class GUICaptainSkillEntry : MonoBehaviour
    {
        public UILineRendererAnchor[] Anchors => anchors;

        [SerializeField] private Image _bg;
        [SerializeField] private Image _activeFrame;
        [SerializeField] private Image _highlight;
        [SerializeField] private Button _button;
        [SerializeField] private Tooltip _tooltip;
        [SerializeField] private Image _icon;
        [SerializeField] private UILineRendererAnchor[] anchors;
        [SerializeField] private CaptainSkillID _captainSkillID;

        private Action<CaptainSkill> _onClick;
        private List<IDisposable> _disposables = new List<IDisposable>();
        [SerializeField] private RectTransform rect;
        [SerializeField] private Vector3 _cachedPosition;
        [SerializeField] protected ColorTweening _canBeUnlockedGlow;
        [SerializeField] protected ColorTweening _canBeUnlockedGlow2;

        private CaptainSkillsHolder _captainSkillsHolder;
        
        public CaptainSkill CaptainSkill { get; private set; }
        public CaptainSkillID CaptainSkillID => _captainSkillID;
        public RectTransform Rect => rect;

        public void UpdateCachedPosition() => _cachedPosition = rect.position;

        public void Init(CaptainSkillParams captainSkillParams)
        {
            _captainSkillID = captainSkillParams.CaptainSkillID;
            UpdateIcon(captainSkillParams.Icon);
            _tooltip.TooltipData.Header = captainSkillParams.Name ?? "";
            _tooltip.TooltipData.Body = captainSkillParams.Description ?? "";
        }
        
        public void Init(CaptainSkill captainSkill, CaptainSkillsHolder captainSkillsHolder, Action<CaptainSkill> onClick)
        {
            // Drops the subscriptions from any earlier binding, so re-initialising does not stack
            // handlers on the reactive states.
            Dispose();
            _captainSkillsHolder = captainSkillsHolder;
            captainSkillsHolder.CaptainExp.OnSkillPointsChanged += OnSkillStateChanged;
            CaptainSkill = captainSkill;
            _captainSkillID = captainSkill.CaptainSkillParams.CaptainSkillID;
            _onClick = onClick;
            CaptainSkill.AvailableState.Subscribe(OnSkillStateChanged).AddTo(_disposables);
            CaptainSkill.ReceivedState.Subscribe(OnSkillStateChanged).AddTo(_disposables);
            // This second handler on the received state also releases the subscriptions once the
            // skill is taken.
            CaptainSkill.ReceivedState.Subscribe(OnReceivedStateChanged).AddTo(_disposables);
            UpdateIcon(captainSkill.CaptainSkillParams.Icon);
            _tooltip.TooltipData.Header = captainSkill.CaptainSkillParams.Name ?? "";
            _tooltip.TooltipData.Body = captainSkill.CaptainSkillParams.Description ?? "";
        }
        
        public void UpdateIcon(Sprite sprite)
        {
            _icon.sprite = sprite;
        }

        /// <summary>
        /// The argument is ignored and all three current values are re-read, so the method serves
        /// any of the three triggers. A skill can be taken only if it is not yet received, is
        /// available, and at least one point is unspent.
        /// </summary>
        private void OnSkillStateChanged(bool v)
        {
            bool canReceive =
                !CaptainSkill.ReceivedState.Value
                && CaptainSkill.AvailableState.Value
                && _captainSkillsHolder.CaptainExp.SkillPointsAvailable.Value > 0;
            _button.interactable = canReceive;

            // Received means a full-opacity icon with a frame and no glow. Unlockable means a
            // frame plus a pulsing glow on a faded icon. Otherwise the icon is faded, with no
            // frame and no glow.
            if (CaptainSkill.ReceivedState.Value)
            {
                _canBeUnlockedGlow.StopTween();
                _activeFrame.enabled = true;
                _icon.color = Color.white;
            }
            else if (canReceive)
            {
                _activeFrame.enabled = true;
                _canBeUnlockedGlow.StartTween();
                _icon.color = new Color(1, 1, 1, 0.3f);
            }
            else
            {
                _canBeUnlockedGlow.StopTween();
                _activeFrame.enabled = false;
                _icon.color = new Color(1, 1, 1, 0.3f);
            }
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private void OnReceivedStateChanged(bool v)
        {
            OnSkillStateChanged(v);

            // Once the skill is received, its reactive states are no longer tracked, and the final
            // look set just above stays.
            if (v)
            {
                Dispose();
            }
        }
        
        private void Dispose()
        {
            _disposables.ForEach(t => t.Dispose());
            _disposables.Clear();
        }

        public void OnClick()
        {
            _onClick?.Invoke(CaptainSkill);
        }
    }
}
