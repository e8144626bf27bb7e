/*
 * Button for one combat order. Init sets the icon, click callback and tooltip. ToggleActiveState
 * switches between an active look (full icon alpha, active background) and an inactive look
 * (dimmed icon, white background, no highlight). For enemy buttons the visuals object shows only
 * while active. The cooldown fill updates only while the order is inactive.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class ActivateCombatOrderButton : MonoBehaviour
    {
        [SerializeField] private Image _background;
        [SerializeField] protected Image _icon;
        [SerializeField] protected Image _highlight;
        [SerializeField] protected Image _cooldownImage;
        [SerializeField] protected Button _button;
        [SerializeField] protected Color _activeBackgroundColor;
        [SerializeField] protected Tooltip _orderTooltip;
        /// <summary>
        /// Icon alpha for the active and inactive looks, in the range 0 to 1.
        /// </summary>
        [SerializeField] private float _activeIconAlpha = 1f;
        [SerializeField] private float _inactiveIconAlpha = 0.7f;

        protected bool _activated;
        protected Action _onClick;
        
        protected bool _enemyAbility;
        [SerializeField]
        private GameObject _visuals;
        
        public void Init(CombatOrderParams orderParams, Action onClick, bool enemyAbility = false)
        {
            SetSprite(orderParams.ActivateOrderButtonSprite);
            SetOnClick(onClick);
            _enemyAbility = enemyAbility;
            _orderTooltip.TooltipData.Header = orderParams.TooltipHeader;
            _orderTooltip.TooltipData.Body = orderParams.TooltipBody;
            
            if (enemyAbility)
            {
                // Enemy buttons start non-interactable, but ToggleAvailability can change that
                // later.
                _button.interactable = false;
            }
        }
        
        protected void SetSprite(Sprite sprite)
        {
            this._icon.sprite = sprite;
        }

        protected void SetOnClick(Action onClick)
        {
            _onClick = onClick;
        }

        public void OnClick()
        {
            // Does nothing if no callback has been set.
            _onClick?.Invoke();
        }

        public void ToggleAvailability(bool available)
        {
            _button.interactable = available;
        }

        public void UpdateCooldown(float value)
        {
            // While active, the fill keeps its last value and incoming values are dropped.
            if (_activated == false) _cooldownImage.fillAmount = value;
        }

        public void ToggleActiveState(bool active)
        {
            if (active) Activate();
            else Deactivate();
        }

        protected void Activate()
        {
            if (_enemyAbility)
            {
                _visuals.SetActive(true);
            }
            
            _icon.color = _icon.color.SetAlpha(_activeIconAlpha);
            _background.color = _activeBackgroundColor;
            _activated = true;
        }

        protected void Deactivate()
        {
            if (_enemyAbility)
            {
                _visuals.SetActive(false);
            }
            
            _icon.color = _icon.color.SetAlpha(_inactiveIconAlpha);
            _background.color = Color.white;
            _highlight.enabled = false;
            _activated = false;
        }
    }
}
