/*
 * Base for side-panel buttons. Awake caches this object's Image and the icon's Image, Init finds
 * the OverlayManager, hovering enlarges the icon, and clicking asks the manager to toggle the
 * button's window. Subclasses route their window's shown and hidden events to OnButtonEffectActive
 * and OnButtonEffectDisabled, which swap the sprite. Init must run before any click, since the
 * toggle goes through _overlayManager.
 */
using Overlay;
using Quests;
using Sirenix.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GUISidePanel
{
    public class WindowToggleButton : MonoBehaviour
    {
        [SerializeField] protected Sprite _activeSprite;
        [SerializeField] protected Sprite _inactiveSprite;
        [SerializeField] private Transform _buttonIconTransform;
        [SerializeField] private WindowID _windowID;
        [SerializeField] protected Vector3 _selectedIconScale = new Vector3(1.25f, 1.25f, 1f);
        [SerializeField] protected Game.GameModeID _gameModeID = Game.GameModeID.Sailing;
        
        protected OverlayManager _overlayManager;
        protected Image _buttonBackgroundImage;
        protected Image _buttonIconImage;

        /// <summary>
        /// _gameModeID is a flag mask: this is true when the current mode's flag is in it, so one
        /// button can serve several modes.
        /// </summary>
        protected bool GameModeSuited() => _gameModeID.HasFlag(Game.GameMode.Me.GameModeID);

        private void Awake()
        {
            _buttonBackgroundImage = GetComponent<Image>();
            _buttonIconImage = _buttonIconTransform.GetComponent<Image>();
        }

        public virtual void Init()
        {
            _overlayManager = FindObjectOfType<OverlayManager>();
        }

        public virtual void OnMouseEnter()
        {
            if (GameModeSuited())
                ScaleIconUp();
        }

        public void OnMouseExit()
        {
            RestoreIconSize();
        }
        
        public void OnMouseClick()
        {
            InvokeOnClickEvent();
        }
        
        protected virtual void InvokeOnClickEvent()
        {
            // Needs a suitable game mode and a window ID other than None; otherwise the click does
            // nothing.
            if (GameModeSuited())
                if (_windowID != WindowID.None)
                    _overlayManager.ToggleWindow(_windowID);
        }

        protected virtual void OnButtonEffectActive()
        {
            HighlightButton();
        }

        protected virtual void OnButtonEffectDisabled()
        {
            DehighlightButton();
        }

        private void ScaleIconUp()
        {
            _buttonIconTransform.localScale = _selectedIconScale;
        }

        private void RestoreIconSize()
        {
            _buttonIconTransform.localScale = Vector3.one;
        }
        
        public virtual void HighlightButton()
        {
            // Uses this object's Image as the sprite target when present and falls back to the
            // icon Image otherwise.
            if (_buttonBackgroundImage != null)
                _buttonBackgroundImage.sprite = _activeSprite;
            else
                _buttonIconImage.sprite = _activeSprite;
        }
        
        public virtual void DehighlightButton()
        {
            if (_buttonBackgroundImage != null)
                _buttonBackgroundImage.sprite = _inactiveSprite;
            else
                _buttonIconImage.sprite = _inactiveSprite;
        }
    }
}
