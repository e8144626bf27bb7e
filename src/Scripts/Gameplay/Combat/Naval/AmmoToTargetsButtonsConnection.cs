/*
 * Serializable grouping that pairs a cannon battery side with that side's chosen-ammo display and
 * target-selection button, all set in the inspector, so per-side GUI can be looked up together.
 */
using Interactables;
using ShipShooting;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    [System.Serializable]
    public class AmmoToTargetsButtonsConnection
    {
        [SerializeField] private CannonBatteryShipSideID _shootSide;
        [SerializeField] private ChosenAmmoGUI _chosenAmmoGUIGUI;
        [SerializeField] private SelectShipTargetOnSide _selectShipTargetOnSideButton;
        public CannonBatteryShipSideID ShootSide => _shootSide;
        public ChosenAmmoGUI ChosenAmmoGUIGUI => _chosenAmmoGUIGUI;
        public SelectShipTargetOnSide SelectShipTargetOnSideButton => _selectShipTargetOnSideButton;

        /// <summary>
        /// Only the side can be reassigned at runtime; the two GUI references keep their inspector
        /// values.
        /// </summary>
        public void SetShootSide(CannonBatteryShipSideID shootSide)
        {
            _shootSide = shootSide;
        }
    }
}
