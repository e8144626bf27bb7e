/*
 * Screen for the ship's current ration mode. Init subscribes to the ration's food-leftover value
 * and to its current mode parameters, and AddTo ends both subscriptions together with this
 * component. Each change of parameters copies the mode's icon and tooltip data onto the screen.
 * The next-mode button asks RationOnShip to cycle the mode.
 */
using ShipResources;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Rations
{
    public class GUIRationOnShip : ScreenGUI
    {
        [SerializeField] private Tooltip _selectedRationModeTooltip;
        [SerializeField] private Image _selectedRationModeIcon;
        
        private RationOnShip _rationOnShip;

        public RationModesData RationModesData { get; private set; }
        
        public void Init(RationOnShip rationOnShip, ShipResourcesHolder shipResourcesHolder)
        {
            _rationOnShip = rationOnShip;
            RationModesData = _rationOnShip.RationModesData;

            _rationOnShip.FoodLeftOverInMinutes.Subscribe(UpdateFoodLeftover).AddTo(this);
            _rationOnShip.CurrentRationModeParams.Subscribe(_ => ApplyRationModeParams()).AddTo(this);
        }

        public void OnNextRationModeClick()
        {
            _rationOnShip.TrySetNextRationMode();
        }

        private void ApplyRationModeParams()
        {
            var currRatModeParams = _rationOnShip.CurrentRationModeParams.Value;
            _selectedRationModeIcon.sprite = currRatModeParams.Sprite;
            _selectedRationModeTooltip.TooltipData = _rationOnShip.CurrentRationTooltipData;
        }

        private void UpdateFoodLeftover(int inMinutes)
        {
            // Each step rounds up: 1500 minutes gives 25 hours and then 2 days, shown as "2d",
            // while 1440 minutes gives exactly 24 hours and 1 day, shown as "24h".
            var hours = Mathf.CeilToInt(inMinutes / 60f);
            var days = Mathf.CeilToInt(hours / 24f);
            var text = days > 1 ? $"{days}d" : $"{hours}h";
        }
    }
}
