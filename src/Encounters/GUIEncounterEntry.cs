/*
 * Drives one clickable encounter icon in a chain. Init caches the RectTransform, sprites, name and
 * click callback, and clears the glow. UpdateEncounterState then records the state that Block uses
 * to decide whether the button is interactable. Clicks and hovers are ignored while the button is
 * not interactable, while UnHover always runs. Hover scales the entry to 110% over 0.2 seconds
 * through DOTween. Init must run before any hover, because hovering uses the cached RectTransform.
 */
using System;

using DG.Tweening;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace Encounters
{
    public class GUIEncounterEntry : MonoBehaviour
    {
        public enum EncounterState
        {
            Passed,
            Available,
            Locked
        }

        [SerializeField] Image _icon;
        [SerializeField] Image _selectionGlow;
        [SerializeField] TextMeshProUGUI _name;
        [SerializeField] protected Button _button;

        RectTransform _rectTransform;

        private Action _onClick = () => { };

        protected bool _wasHoveredAtThisFrame;

        Sprite _spriteAvailable;
        Sprite _spritePassed;

        EncounterState _encounterState;

        public void Init(Sprite spriteAvailable, Sprite spritePassed, string encounterName, Action onClick)
        {
            _rectTransform = GetComponent<RectTransform>();

            _spriteAvailable = spriteAvailable;
            _spritePassed = spritePassed;

            _name.text = encounterName;

            _onClick = onClick;
            SetHighlightState(false);
        }

        public void UpdateEncounterState(EncounterState encounterState)
        {
            _encounterState = encounterState;
            // Only Passed switches to the passed sprite, so Locked and Available both show the
            // available sprite.
            _icon.sprite = _encounterState == EncounterState.Passed ? _spritePassed : _spriteAvailable;
        }

        public virtual void Block(bool block)
        {
            // Only an Available entry that is not blocked becomes clickable; Passed and Locked
            // stay disabled whatever block is.
            _button.interactable = _encounterState == EncounterState.Available && !block;
        }

        public void SetHighlightState(bool v)
        {
            _selectionGlow.enabled = v;
        }

        public void OnClick()
        {
            if (!_button.interactable) return;

            _onClick();
        }

        public void Hover()
        {
            if (!_button.interactable) return;

            OnHoverStateChange(true);
        }

        public void UnHover()
        {
            OnHoverStateChange(false);
        }

        protected void OnHoverStateChange(bool v)
        {
            _wasHoveredAtThisFrame = v;

            CheckHoverState();
        }

        protected virtual void CheckHoverState()
        {
            _rectTransform.DOScale(_wasHoveredAtThisFrame ? Vector3.one * 1.1f : Vector3.one, .2f);
        }
    }
}
