/*
 * Animates the player's hull bar when hull drops: a second bar jumps to the new value while the
 * current bar drains to it after a delay. The panel stays shown during combat; outside it, the
 * panel hides a set time after the drain finishes. Changes are ignored while the world map is
 * active, and increases only move the baseline.
 */
using System;
using DG.Tweening;
using Ship;
using Stats;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using WorldMap;

namespace Combat.Naval
{
    public class GUIPlayerHull : ScreenGUI
    {
        [SerializeField] private float _animationTimePrepare = 0.5f;
        [SerializeField] private float _animationTimeProgress = 0.5f;
        [SerializeField] private float _animationTimePostShowing = 0.5f;

        [SerializeField] private RectTransform _rect;
        [SerializeField] private Image _hullCurrentPB;
        [SerializeField] private Image _hullDestinationPB;
        [SerializeField] private TextMeshProUGUI _shipNameText;
        
        private PlayerShipRefs _playerShipRefs;
        private GUIWorldMap _guiWorldMap;
        /// <summary>
        /// Baseline the next drop animates from.
        /// </summary>
        private float _prevHullNormalizedValue = 0;
        private Tweener _hullTweener;
        private bool _isInCombat;
        
        public void Init(PlayerShipRefs playerShipRefs, GUIWorldMap guiWorldMap)
        {
            _playerShipRefs = playerShipRefs;
            _guiWorldMap = guiWorldMap;
            
            var hull = playerShipRefs.Get<EntityStats>().GetStat(StatID.ShipHull);
            _prevHullNormalizedValue = hull.ValueNormalized.Value;
            hull.ValueNormalized.Subscribe(OnHullDamaged).AddTo(this);
            CombatHandler.IsInCombat.Subscribe(OnCombatStateChanged).AddTo(this);
        }

        private void OnHullDamaged(float v)
        {
            if (_guiWorldMap.IsActive)
            {
                return;
            }
            
            // Healing moves the baseline up without animating; an equal value falls through and
            // animates a zero-length change.
            if (_prevHullNormalizedValue < v)
            {
                _prevHullNormalizedValue = v;
                return;
            }

            _hullCurrentPB.fillAmount = _prevHullNormalizedValue;
            _hullDestinationPB.fillAmount = v;
            Show();

            // Killing the running tween stops it writing the fill the new tween will animate.
            if (_hullTweener != null && _hullTweener.active)
            {
                _hullTweener.Kill();
            }
            
            // For a drop from 0.8 to 0.6, the current bar waits _animationTimePrepare then drains
            // from 0.8 to 0.6 over _animationTimeProgress.
            _hullTweener = DOTween.To
                    (() => _hullCurrentPB.fillAmount, 
                        x => _hullCurrentPB.fillAmount = x, 
                        v, 
                        _animationTimeProgress)
                .SetDelay(_animationTimePrepare)
                .OnComplete(OnDamageAnimationComplete);
        }

        private void OnCombatStateChanged(bool v)
        {
            _isInCombat = v;
            
            if (v)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        
        private void OnDamageAnimationComplete()
        {
            _prevHullNormalizedValue = _hullDestinationPB.fillAmount;
            
            if (_isInCombat)
            {
                return;
            }
            
            // An empty tween serves as a delayed call: Hide runs after _animationTimePostShowing.
            DOTween.To(() => 0, x => {}, 0, 0)
                .SetDelay(_animationTimePostShowing)
                .OnComplete(Hide);
            
        }
    }
}
