/*
 * Shows the infirmary state of one sailor in a slot. A bar tracks the infirmary timer and is
 * colored by whether the sailor is dying or healing. A skull or herb icon appears depending on
 * that state and on hover. The herb tooltip gives the time left to heal, or says whether medicine
 * is on hand to start healing. Clicking forwards to the click callback only when the sailor is not
 * already healing.
 */
using System;
using UIMisc;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Workplaces
{
    public class GUISailorInfirmary : GUISailorInteractable
    {
        [SerializeField]
        private CanvasGroup _herbCanvasGroup;

        [SerializeField]
        private Image _bar;

        [SerializeField]
        private Image _skull;

        [SerializeField]
        private Image _herb;

        [SerializeField]
        private Color _dyingColor;

        [SerializeField]
        private Color _healingColor;

        [SerializeField]
        private Tooltip _tooltipHerb;

        /// <summary>
        /// White at half alpha, used to dim the herb icon when no medicine is on hand.
        /// </summary>
        private Color _noHerbMask = new Color(1f, 1f, 1f, 0.5f);

        /// <summary>
        /// Holds the latest hover state, which CheckHoverState reads to swap the skull and herb
        /// icons.
        /// </summary>
        private bool _wasHoveredAtThisFrame;

        private Stats.InfirmaryState _infirmaryState;

        private ShipResources.ShipResourcesHolder _shipResourcesHolder;

        public void Init(ShipResources.ShipResourcesHolder shipResourcesHolder, Workplace iWorkersAssignable, Tasks.TaskWorker worker, Action<GUISailorInteractable> onClick, GUISailorInteractableParams guiSailorInteractableParams)
        {
            _shipResourcesHolder = shipResourcesHolder;
            // Uses the overload that takes a plain worker rather than a reactive slot, so this
            // entry subscribes to no slot changes.
            Init(iWorkersAssignable, worker, onClick, guiSailorInteractableParams);
            OnHoverStateChange(v: false);
            // Both streams are tied to this object's lifetime; the state drives colors and icons,
            // and the timer drives the bar fill.
            worker.Sailor.SailorStats.CurrentInfirmaryState.Subscribe(OnInfirmaryStateChanged).AddTo(this);
            worker.Sailor.SailorStats.CurrentInfirmaryStateTimer.Subscribe(OnInfirmaryTimerChanged).AddTo(this);
        }

        public void NaHerb()
        {
            // Clicks on a sailor who is already healing are ignored.
            if (_infirmaryState != Stats.InfirmaryState.Healing)
            {
                _onClick?.Invoke(this);
            }
        }

        public void OnHover()
        {
            OnHoverStateChange(v: true);
        }

        public void UnHover()
        {
            OnHoverStateChange(v: false);
        }

        private void OnHoverStateChange(bool v)
        {
            _wasHoveredAtThisFrame = v;
            CheckHoverState();
        }

        private void OnInfirmaryTimerChanged(float v)
        {
            // The value is written straight to fillAmount, which Unity clamps to 0 to 1.
            _bar.fillAmount = v;
        }

        private void OnInfirmaryStateChanged(Stats.InfirmaryState infirmaryState)
        {
            _infirmaryState = infirmaryState;
            _bar.color = ((infirmaryState == Stats.InfirmaryState.Dying) ? _dyingColor : _healingColor);
            _skull.enabled = infirmaryState == Stats.InfirmaryState.Dying;
            _herb.enabled = infirmaryState == Stats.InfirmaryState.Healing;
        }

        public void CheckHoverState()
        {
            if (_infirmaryState == Stats.InfirmaryState.Healing)
            {
                // Health regained per minute, from max health and the healing time. Example: max
                // 100 over a healing time of 1000 gives 0.1 per minute, so 40 health leaves 600
                // minutes. If that is under GameTime.MinutesInDay, it shows ceil(600/60) = 10
                // hours. 3000 minutes would show ceil(3000/60/24) = 3 days.
                float healingRate = _worker.Sailor.SailorStats.Health.MaxValue / Stats.SailorStatsModifier.HealingTime;
                // The cast to int drops fractional minutes before rounding up to hours or days.
                int minutesLeft = (int)((_worker.Sailor.SailorStats.Health.MaxValue - _worker.Sailor.SailorStats.Health.ValueFLOAT.Value) / healingRate);
                bool lessThanDay = minutesLeft < GameTime.MinutesInDay;
                _tooltipHerb.TooltipData.Body = $"{(lessThanDay ? Mathf.CeilToInt((float)minutesLeft / 60f) : Mathf.CeilToInt((float)minutesLeft / 60f / 24f))} {((lessThanDay ? "hours" : "days"))} left";
            }
            // While dying, hovering hides the skull and shows the herb, dimmed by _noHerbMask when
            // no medicine is on hand. This overrides the icons set by OnInfirmaryStateChanged.
            if (_infirmaryState == Stats.InfirmaryState.Dying)
            {
                bool hasMedicine = _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Medicine].Value > 0;
                _tooltipHerb.TooltipData.Body = (hasMedicine ? "Spend medicine to start healing" : "<color=#BC4F50>Not enough medicine</color>");
                _skull.enabled = !_wasHoveredAtThisFrame;
                _herb.color = (hasMedicine ? Color.white : _noHerbMask);
                _herb.enabled = _wasHoveredAtThisFrame;
            }
        }
    }
}
