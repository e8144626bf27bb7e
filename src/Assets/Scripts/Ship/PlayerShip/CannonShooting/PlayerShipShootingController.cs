/*
 * Sets up the player ship's cannon control. After the base setup it finds the combat GUI and
 * initialises it with the player's cannons and this controller. It then applies the inspector
 * defaults for the ammo list, the selected ammo and the attacked system.
 */
using CameraControl;
using Interactables;
using Ship;
using ShipShooting;
using Stats;
using UnityEngine;

namespace Combat.Naval
{
    public class PlayerShipShootingController : ShipShootingController
    {
        #region Fields

        [SerializeField] private CannonAmmoSO _ammoTypesSO;
        [SerializeField] private StatID _systemToAttack;
        [SerializeField] private InteractableObjectID _ammoTypeToAttack;
        [SerializeField] private Sprite _ammoSprite;

        private GUICombat _guiCombat;

        #endregion

        #region Methods

        public override void Init(EntityRefs entityRefs, CameraControl.CameraControl cameraControl)
        {
            base.Init(entityRefs, cameraControl);
            _guiCombat = FindObjectOfType<GUICombat>();
            // The as cast gives null if the cannons are not PlayerShipCannons.
            _guiCombat.Init(_shipCannons as PlayerShipCannons, this, entityRefs, cameraControl);
            UpdateSelectedAmmoAndTargetsForBatteries();
        }

        /// <summary>
        /// Must run after _guiCombat is found and initialised in Init, since it calls into it.
        /// </summary>
        private void UpdateSelectedAmmoAndTargetsForBatteries()
        {
            _guiCombat.SetAmmoTypes(_ammoTypesSO);
            _guiCombat.OnAmmoChosen(_ammoTypeToAttack, _ammoSprite);

            _shipCannons.SelectSystemToAttack(_systemToAttack, null);
        }

        #endregion
    }
}
