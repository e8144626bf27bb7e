/*
 * Base shooting setup for a ship. Init stores the entity references, fetches the ship's cannons
 * and, from the serialized target info, builds one list per ammo type of the target groups that
 * type can damage. Subclasses can override Init and use the protected references.
 */
using System.Collections.Generic;
using Interactables;
using ShipShooting;
using UnityEngine;

namespace Combat.Naval
{
    public class ShipShootingController : MonoBehaviour
    {
        [SerializeField] protected ShipTargetsInfo _shipTargetsInfo;
        protected ShipCannons _shipCannons;
        protected Ship.EntityRefs _entityRefs;

        /// <summary>
        /// These lists stay empty until Init replaces them with filtered lists, so reads before
        /// Init see no targets.
        /// </summary>
        private List<ShipTargetsGroup> _roundshotTargets = new List<ShipTargetsGroup>();
        private List<ShipTargetsGroup> _chainshotTargets = new List<ShipTargetsGroup>();
        private List<ShipTargetsGroup> _grapeshotTargets = new List<ShipTargetsGroup>();
        
        public List<ShipTargetsGroup> RoundshotTargets => _roundshotTargets;
        public List<ShipTargetsGroup> ChainshotTargets => _chainshotTargets;
        public List<ShipTargetsGroup> GrapeshotTargets => _grapeshotTargets;


        public virtual void Init(Ship.EntityRefs entityRefs, CameraControl.CameraControl cameraControl)
        {
            _entityRefs = entityRefs;
            _shipCannons = entityRefs.Get<ShipCannons>();
            _roundshotTargets = ShipTargetsInfo.GetTargetGroupsToWhichCanDealDamage(InteractableObjectID.RoundShot, _shipTargetsInfo.ShipTargetsGroups);
            _chainshotTargets = ShipTargetsInfo.GetTargetGroupsToWhichCanDealDamage(InteractableObjectID.ChainShot, _shipTargetsInfo.ShipTargetsGroups);
            _grapeshotTargets = ShipTargetsInfo.GetTargetGroupsToWhichCanDealDamage(InteractableObjectID.GrapeShot, _shipTargetsInfo.ShipTargetsGroups);
        }
    }
}
