/*
 * Serializable inspector pairing of a target group with one side's cannon battery; it only exposes
 * the two serialized values.
 */
using System;
using ShipResources;
using ShipShooting;
using UnityEngine;

namespace Combat.Naval
{
    [Serializable]
    public class AmmoAndTargetForCannonsSide
    {
        #region Fields

        [SerializeField] private ShipTargetsGroup _shipTargetsGroup;
        [SerializeField] private CannonBatteryShipSideID _cannonBatteryShipSide;

        #endregion

        #region Properties

        public ShipTargetsGroup ShipTargetsGroup => _shipTargetsGroup;
        public CannonBatteryShipSideID CannonBatteryShipSide => _cannonBatteryShipSide;

        #endregion
    }
}
