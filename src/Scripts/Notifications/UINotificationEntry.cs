/*
 * A single notification icon in the UI that can stack several messages, each with its own tooltip
 * text, and a separate stack of click callbacks. Init must run first, because it caches the
 * Tooltip component that the count refresh writes into. AddText pushes onto the two parallel text
 * lists and refreshes the count badge, description and tooltip from the newest item. A left click
 * runs and drops the newest callback and one text; a right click drops one text, or all of them
 * with Shift held. When no text is left, OnDeleteClicked is raised so the owner can remove the
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
namespace Notifications
{
    public class UINotificationEntry : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _iconBG;
        [SerializeField] private CanvasGroup _entriesCountCG;
        [SerializeField] private TextMeshProUGUI _entriesCount;
        [SerializeField] private CanvasGroup _descriptionCG;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private RectTransform _descriptionBGRect;
        [SerializeField] private RectTransform _descriptionTextRect;

        private Tooltip _tooltip;

        public NotificationData NotificationData { get; protected set; }
        
        public event Action<UINotificationEntry> OnDeleteClicked = delegate { };
        
        /// <summary>
        /// Parallel to _tooltipTexts: AddText and RemoveEntries change both by the same amount, so
        /// index i of each belongs to the same message, and the last item is the one displayed.
        /// </summary>
        private List<string> _texts = new List<string>();
        private List<string> _tooltipTexts = new List<string>();        
        /// <summary>
        /// Kept apart from the text lists, so the number of callbacks need not match the number of
        /// texts.
        /// </summary>
        private List<Action> _onClickActions = new List<Action>();

        private UINotifications _uiNotifications;
        public void Init (NotificationData notificationData, UINotifications uiNotifications)
        {
            _uiNotifications = uiNotifications;
            NotificationData = notificationData;
            _tooltip = GetComponent<Tooltip>();
            _descriptionCG.SetVisibility(false);
            _icon.sprite = NotificationData.Icon;
        }

        public void AddAction(Action onClick)
        {
            _onClickActions.Add(onClick);
        }

        public void AddText (string descr, string tooltip = "")
        {            
            _texts.Add(descr);
            _tooltipTexts.Add(tooltip);
            // Each new message becomes the visible one, because the refresh always reads the last
            // list item.
            OnCountUpdate();
        }

        private void OnCountUpdate()
        {
            // With three texts the badge reads "x3", with a smaller "x".
            _entriesCount.text = $"<size=16>x</size>{_texts.Count}";
            // The badge shows only when messages are stacked, so a single message has no "x1".
            _entriesCountCG.SetVisibility(_texts.Count > 1);
            var lastText = _texts.Count > 0 ? _texts[_texts.Count - 1] : "";
            _description.text = lastText;
            // The description background is widened to the text width plus 50 units of padding, so
            // 200-wide text gives a 250-wide background with unchanged height.
            _descriptionBGRect.sizeDelta = new Vector2(_descriptionTextRect.rect.width + 50f, _descriptionBGRect.sizeDelta.y);
            var lastTooltipText = _tooltipTexts.Count > 0 ? _tooltipTexts[_tooltipTexts.Count - 1] : "";
            // With no texts left, the tooltip body becomes an empty string.
            _tooltip.TooltipData.Body = lastTooltipText;
        }

        /// <summary>
        /// Removes v items from the end of both text lists, newest first; callers pass 1 or the
        /// whole count.
        /// </summary>
        private void RemoveEntries(int v)
        {
            if (_texts.Count == 0) return;
            for (int i = 0; i < v; i++)
            {
                _texts.RemoveAt(_texts.Count - 1);
                _tooltipTexts.RemoveAt(_tooltipTexts.Count - 1);
            }
            OnCountUpdate();
            // Hiding and reshowing the tooltip makes it show the new last tooltip body.
            _tooltip.HideTooltip();
            _tooltip.ShowTooltip();
        }

        public void Hover()
        {
            _descriptionCG.SetVisibility(true);
            // The width is recomputed here because the text may have changed while the description
            // was hidden.
            _descriptionBGRect.sizeDelta = new Vector2(_descriptionTextRect.rect.width + 50f, _descriptionBGRect.sizeDelta.y);
        }

        public void UnHover()
        {            
            _descriptionCG.SetVisibility(false);
        }

        public void OnClick()
        {
            // Runs the newest callback; with no callbacks, LastOrDefault gives null and the
            // null-conditional call skips it.
            _onClickActions.LastOrDefault()?.Invoke();
            _onClickActions.Remove(_onClickActions.LastOrDefault());
            // One message is consumed for each click, whether or not a callback ran.
            RemoveEntries(1); // spend whole entry                        
            
            if (_texts.Count == 0)
            {
                OnDeleteClicked(this);
            }
        }
       
        public void OnRightClick()
        {
            // Unlike a left click, this runs no callbacks; holding either Shift key clears every
            // message at once.
            RemoveEntries(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ? _texts.Count : 1);
            if (_texts.Count == 0)
            {
                OnDeleteClicked(this);
            }
        }
    }
}
