/*
 * Shows the ship's current working mode as an icon with a tooltip, and cycles the mode on click.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace WorkingMode
{
    public class GUIWorkingMode : ScreenGUI
    {
        [SerializeField] 
        private Tooltip _selectedWorkingModeTooltip;
        [SerializeField] 
        private Image _selectedWorkingModeIcon;

        public WorkingModesData WorkingModesData { get; private set; }

        private WorkingModeOnShip _workingModeOnShip;

        /// <summary>
        /// The subscription fires at once with the current value, so workingModeOnShip must already
        /// be initialised. AddTo ends the subscription when this component's object is destroyed.
        /// </summary>
        public void Init(WorkingModeOnShip workingModeOnShip)
        {
            _workingModeOnShip = workingModeOnShip;
            WorkingModesData = _workingModeOnShip.WorkingModesData;

            _workingModeOnShip.CurrentWorkingModeParams.Subscribe(x =>
            {
                ApplyRationModeParams();
            }).AddTo(this);
        }

        /// <summary>
        /// Changes only the current mode, not the predicted one; the display refreshes through the
        /// subscription.
        /// </summary>
        public void OnNextWorkingModeClick()
        {
            _workingModeOnShip.TrySetNextWorkingMode();
        }

        private void ApplyRationModeParams()
        {
            WorkingModeParams paramse = _workingModeOnShip.CurrentWorkingModeParams.Value;

            _selectedWorkingModeIcon.sprite = paramse.Sprite;
            _selectedWorkingModeTooltip.TooltipData = _workingModeOnShip.CurrentWorkingModeTooltipData;
        }
    }
}
