/*
 * Shows one crew slot in the UI: TogglePortrait switches between the empty and occupied canvas
 * groups, sets the sailor's portrait and feeds the sailor's normalized Health stat into the health
 * bar through a UniRx subscription. Subscriptions are collected in _disposables, which is cleared
 * when the slot is emptied and when the component is disabled. SetActiveState only recolours the
 * portrait and does not touch the subscription.
 */
namespace Sailors
{
    using System;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class GUISailorPortrait : MonoBehaviour
    {
        [SerializeField]
        CanvasGroup _emptyCG;
        [SerializeField]
        CanvasGroup _busyCG;
        [SerializeField]
        Image _portrait;
        [SerializeField]
        Image _hpBar;
        [SerializeField]
        Color _incapacitatedColor;

        protected List<IDisposable> _disposables = new List<IDisposable>();

        public void TogglePortrait(Sailor sailor)
        {
            // The implicit bool conversion of Sailor decides the state, so the two groups are
            // always shown opposite each other.
            _emptyCG.SetVisibility(!sailor, 1);
            _busyCG.SetVisibility(sailor, 1);

            if (sailor)
            {
                _portrait.sprite = sailor.Portrait;
                // The subscription pushes the health value as a normalized float, and then each
                // later change, into UpdateSailorHealth until it is disposed.
                sailor.SailorStats.GetStat(Stats.StatID.Health).ValueNormalized.Subscribe(UpdateSailorHealth).AddTo(_disposables);
            }
            else
            {
                // Disposing before the reset to 1 stops a previous sailor's health stream from
                // overwriting the full bar shown for an empty slot.
                _disposables.DisposeAndClear();
                UpdateSailorHealth(1);
            }
        }

        void OnDisable()
        {
            _disposables.DisposeAndClear();
        }

        public void SetActiveState(bool state)
        {
            _portrait.color = state ? Color.white : _incapacitatedColor;
        }

        void UpdateSailorHealth(float v)
        {
            // The health bar reference is optional; without it health updates are ignored.
            if (_hpBar)
                _hpBar.fillAmount = v;
        }
    }
}
