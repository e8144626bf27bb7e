/*
 * Chooses what an NPC ship's cannons aim at and load. It picks a player ship stat at random among
 * those whose preferred ammo the ship holds, loads the matching ammo and selects that system as
 * the target. The choice is redone once as many cannon tasks have finished as there are cannons in
 * one battery. It is also redone by a check every 20 seconds when the chosen ammo is below one
 * battery's worth. Init must run first, as it wires the cannon events and starts the check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CameraControl;
using Interactables;
using ShipResources;
using Ship;
using ShipShooting;
using Stats;
using UnityEngine;

namespace Combat.Naval
{
    public class NPCShipShootingController : ShipShootingController
    {
        #region Fields

        /// <summary>
        /// Cached and reused by every pass of the ammo check.
        /// </summary>
        private WaitForSeconds _delayBetweenNoChosenAmmoChecks = new WaitForSeconds(20f);

        private StatID _preferredStatIDToDamage;
        private List<PreferredStatToDamageToAmmoTypeConnection> _preferredStatToDamageToAmmoTypeConnections =
            new List<PreferredStatToDamageToAmmoTypeConnection>();
        private ShipResourcesHolder _shipResourcesHolder;

        /// <summary>
        /// Counts finished cannon tasks toward the next re-choice and is reset to zero at each one.
        /// </summary>
        private int _shotCannonsCount;
        private int _cannonsInOneBattery;

        #endregion

        #region Methods

        public override void Init(EntityRefs entityRefs, CameraControl.CameraControl cameraControl)
        {
            base.Init(entityRefs, cameraControl);
            _shipResourcesHolder = entityRefs.Get<ShipResourcesHolder>();
            // Uses the first battery's cannon count as the size of one volley for every battery.
            _cannonsInOneBattery = _shipCannons.CannonBatteries[0].ShipCannons.Length;

            // Hull and guns are attacked with round shot, sails with chain shot.
            // ChooseStatToDamage only offers stats whose ammo is held.
            _preferredStatToDamageToAmmoTypeConnections.Add(new PreferredStatToDamageToAmmoTypeConnection(
                StatID.ShipHull, InteractableObjectID.RoundShot));
            _preferredStatToDamageToAmmoTypeConnections.Add(new PreferredStatToDamageToAmmoTypeConnection(
                StatID.ShipGuns, InteractableObjectID.RoundShot));
            _preferredStatToDamageToAmmoTypeConnections.Add(new PreferredStatToDamageToAmmoTypeConnection(
                StatID.Sailing, InteractableObjectID.ChainShot));

            _preferredStatIDToDamage = ChooseStatToDamage();
            foreach (CannonsBattery cannonsBattery in _shipCannons.CannonBatteries)
            {
                foreach (ShipCannon shipCannon in cannonsBattery.ShipCannons)
                {
                    // Each cannon's finished task counts toward re-choosing the target.
                    shipCannon.CannonWorkplace.OnTaskOnCannonFinished += OnCannonTaskOnCannon;
                }
            }

            ChooseAmmoToShoot(_preferredStatIDToDamage);
            ChooseShipTargetToShoot(_preferredStatIDToDamage);

            StartCoroutine(CheckForNoAmmoWithChosenTarget());
        }

        /// <summary>
        /// Checks once, waits 20 seconds, then starts a fresh copy of itself, so the check keeps
        /// repeating while this component runs coroutines.
        /// </summary>
        private IEnumerator CheckForNoAmmoWithChosenTarget()
        {
            // Re-chooses when the loaded ammo type can no longer fill one battery, for example 3
            // round shot left with 4 cannons per battery.
            if (_shipResourcesHolder.GetAmountOfResource(_shipCannons.ChosenAmmoType.Value) < _cannonsInOneBattery)
            {
                ChoosePlayerShipSystemToShoot();
            }

            yield return _delayBetweenNoChosenAmmoChecks;
            StartCoroutine(CheckForNoAmmoWithChosenTarget());
        }

        private void OnCannonTaskOnCannon()
        {
            _shotCannonsCount++;
            // With 4 cannons per battery, the fourth finished task triggers a new choice and
            // restarts the count.
            if (_shotCannonsCount >= _cannonsInOneBattery)
            {
                _shotCannonsCount = 0;
                ChoosePlayerShipSystemToShoot();
            }
        }

        private void ChoosePlayerShipSystemToShoot()
        {
            _preferredStatIDToDamage = ChooseStatToDamage();
            ChooseAmmoToShoot(_preferredStatIDToDamage);
            ChooseShipTargetToShoot(_preferredStatIDToDamage);
        }

        /// <summary>
        /// Picks uniformly among stats whose ammo is held; with only round shot in stock, hull and
        /// guns each get 50%. With no matching ammo it falls back to hull.
        /// </summary>
        private StatID ChooseStatToDamage()
        {
            var availableStats = new List<StatID>();
            foreach (PreferredStatToDamageToAmmoTypeConnection statToAmmoType in _preferredStatToDamageToAmmoTypeConnections)
            {
                if(_shipResourcesHolder.HasResource(statToAmmoType.AmmoType))
                    availableStats.Add(statToAmmoType.StatID);
            }

            if (availableStats.Count == 0)
                return StatID.ShipHull;

            // The int overload of Random.Range excludes its maximum, so the index stays inside the
            // list.
            return availableStats[UnityEngine.Random.Range(0, availableStats.Count)];
        }

        /// <summary>
        /// Stats outside the three mapped ones leave the current ammo unchanged.
        /// </summary>
        private void ChooseAmmoToShoot(StatID shipSystemID)
        {
            switch (shipSystemID)
            {
                case StatID.ShipHull:
                    _shipCannons.UpdateBatteryAmmo(InteractableObjectID.RoundShot);
                    break;
                case StatID.ShipGuns:
                    _shipCannons.UpdateBatteryAmmo(InteractableObjectID.RoundShot);
                    break;
                case StatID.Sailing:
                    _shipCannons.UpdateBatteryAmmo(InteractableObjectID.ChainShot);
                    break;
            }
        }

        /// <summary>
        /// No specific entity is passed unless entityRefs is given.
        /// </summary>
        private void ChooseShipTargetToShoot(StatID shipSystemID, EntityRefs entityRefs = null)
        {
            _shipCannons.SelectSystemToAttack(shipSystemID, entityRefs);
        }

        #endregion
    }
}
