/*
 * Models one ship cannon. It sums stat bonuses from an equipped item and from a working mode into
 * reactive Damage, Accuracy and ReloadTime values. It also decides whether a shot is possible, and
 * fires pooled or newly created ammunition along a ballistic arc. InitCannon has to run before the
 * other members, because it stores the owning ShipCannons, damage dealer, resource collection and
 * world root, and it hooks reloading to the workplace's task-finished event; Dispose removes that
 * hook. TryToShoot picks a target, checks readiness, availability and terrain, then either fires
 * or only records CanShootRightNow. Shoot predicts a lead point from the target ship's speed,
 * scatters it by accuracy and solves the arc again to get the launch impulse.
 */
using System.Linq;
using AlvaNex;
using Combat.Naval;
using Interactables;
using UnityEngine;
using Workplaces;
using Random = UnityEngine.Random;
using ShipResources;
using Quests;
using Stats;
using UniRx;
using Ship;
using Game;
using Tasks;
using WorkingMode;
using ShipShooting.Math;

namespace ShipShooting
{
    [System.Serializable]
    public class ShipCannon
    {
        /// <summary>
        /// Each stat is a ReactiveProperty, so subscribers are notified whenever RecalcTotalStats
        /// writes a new total.
        /// </summary>
        public ReactiveProperty<float> Damage { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> Accuracy { get; private set; }  = new ReactiveProperty<float>();
        public ReactiveProperty<float> ReloadTime { get; private set; } = new ReactiveProperty<float>();
        public Cannon CannonWorkplace => _cannonWorkplace;
        public int EquipmentSlotID => _equipmentSlotID;
        /// <summary>
        /// Only TryToShoot writes this: false when a check fails, true when the checks pass and
        /// shoot is false; a call that actually fires leaves it unchanged.
        /// </summary>
        public bool CanShootRightNow { get; private set; }

        [SerializeField]
        private Cannon _cannonWorkplace;
        [SerializeField]
        private int _equipmentSlotID;
        
        private Transform _shootTarget;
        private ShipCannons _shipCannons;
        private ShipCombatDamageDealer _shipCombatDamageDealer;
        private ResourcesCollectionSO _resourcesCollection;
        private Transform _worldRoot;

        /// <summary>
        /// Holds the result of the last tutorial quest step call; once it is true, Shoot stops
        /// calling the quest step.
        /// </summary>
        private bool _goalCompleted_ShootInEnemy;
        /// <summary>
        /// The item fields are rebuilt in OnEquipmentUpdate and the working-mode fields in
        /// OnWorkingModeParamsUpdate; RecalcTotalStats adds them together.
        /// </summary>
        private float _damageEquippedItem;
        private float _accuracyEquippedItem;
        private float _reloadTimeEquippedItem;
        private float _damageWorkingMode;
        private float _accuracyWorkingMode;
        /// <summary>
        /// Counts shots fired so that every third shot can roll for the GunMaster critical bonus.
        /// </summary>
        private int _shotCounter;

        public void InitCannon(ShipCannons cannons, ShipCombatDamageDealer shipCombatDamageDealer, Transform worldRoot, ResourcesCollectionSO resourcesCollection)
        {
            _shipCannons = cannons;
            _shipCombatDamageDealer = shipCombatDamageDealer;
            // Each time a task on the cannon workplace finishes, a reload is queued through
            // ReloadCannonsWorkplace.
            _cannonWorkplace.OnTaskOnCannonFinished += ReloadCannonsWorkplace;
            _resourcesCollection = resourcesCollection;
            _worldRoot = worldRoot;
        }

        public void Dispose()
        {
            _cannonWorkplace.OnTaskOnCannonFinished -= ReloadCannonsWorkplace;
        }

        public void OnEquipmentUpdate(InteractableObjectID itemID)
        {
            // Item contributions are cleared first so a new item never stacks on the old one; with
            // no item, ReloadTime becomes float.MaxValue.
            _damageEquippedItem = 0;
            _accuracyEquippedItem = 0;
            _reloadTimeEquippedItem = float.MaxValue;
            if (itemID == InteractableObjectID.None)
            {
                RecalcTotalStats();
                return;
            }
            _reloadTimeEquippedItem = 0;

            var resourceInCollection = _resourcesCollection.Resources.Find((t => (t.InteractableObjectType == itemID)));
            if (resourceInCollection == null)
            {
                // This path returns without RecalcTotalStats, so the reactive totals keep their
                // old values even though the item fields are now zero. The zeros only show up at
                // the next recalculation.
                Debug.LogError($"No resource {itemID} in collection");
                return;
            }
            
            var itemOptions = resourceInCollection.ResourceOptions;

            // Adds up every matching effect across all assignments, e.g. two assignments with
            // CannonDamage 5 each give _damageEquippedItem = 10.
            for(int i = 0; i < itemOptions.ItemAssignments.Length; i++)
            {
                var itemAssignment = itemOptions.ItemAssignments[i];
                for (int j = 0; j < itemAssignment.EquipmentEffects.Length; j++)
                {
                    if (itemAssignment.EquipmentEffects[j].EquipmentEffectID == EquipmentEffectID.CannonAccuracy)
                    {
                        _accuracyEquippedItem += itemAssignment.EquipmentEffects[j].EffectValue;
                    }
                    if (itemAssignment.EquipmentEffects[j].EquipmentEffectID == EquipmentEffectID.CannonDamage)
                    {
                        _damageEquippedItem += itemAssignment.EquipmentEffects[j].EffectValue;
                    }
                    if (itemAssignment.EquipmentEffects[j].EquipmentEffectID == EquipmentEffectID.CannonReloadTime)
                    {
                        _reloadTimeEquippedItem += itemAssignment.EquipmentEffects[j].EffectValue;
                    }
                }
            }
            RecalcTotalStats();
        }

        /// <summary>
        /// The working mode changes only damage and accuracy; reload time comes solely from the
        /// equipped item.
        /// </summary>
        public void OnWorkingModeParamsUpdate(WorkingModeParams workingModeParams)
        {
            _damageWorkingMode = workingModeParams.CannonsDamage;
            _accuracyWorkingMode = workingModeParams.CannonsAccuracy;
            RecalcTotalStats();
        }

        private void RecalcTotalStats()
        {
            // E.g. item damage 10 plus working-mode damage 2 publishes Damage = 12.
            Damage.Value = _damageEquippedItem + _damageWorkingMode;
            Accuracy.Value = _accuracyEquippedItem + _accuracyWorkingMode;
            ReloadTime.Value = _reloadTimeEquippedItem;
        }

        public void TryToShoot(InteractableObjectID chosenAmmoType, ShipTarget[] targets, bool shoot = true)
        {
            // The target is chosen before the checks, so _shootTarget changes even when the shot
            // is refused.
            _shootTarget = GetRandomTarget(targets).transform;

            // A shot is refused if the workplace is not ready or not available, or if the line
            // from the shoot point to the target crosses ShipCannons.TerrainLayerMask.
            if (!_cannonWorkplace.ReadyToShoot.Value ||
                !_cannonWorkplace.CannonAvailable.Value ||
                _cannonWorkplace.CannonShootPoint.position.LinecastIntersectsWithLayer(_shootTarget.position, _shipCannons.TerrainLayerMask))
            {
                CanShootRightNow = false;
                return;
            }
            // With shoot false this is a dry run that only reports readiness through
            // CanShootRightNow.
            if (shoot)
            {
                Shoot(chosenAmmoType);
            }
            else
            {
                CanShootRightNow = true;
            }
            
        }

        public void SetShootTarget(Transform target)
        {
            _shootTarget = target;
        }

        public void SwitchAmmo()
        {
            // Ammo switching happens only in Battle game mode and only while the cannon is
            // available.
            if(MonoSingleton<GameMode>.Me.GameModeID != GameModeID.Battle || !_cannonWorkplace.CannonAvailable.Value)
            {
                return;
            }
            _cannonWorkplace.SwitchAmmo(_shipCannons.ChosenAmmoType.Value);
        }

        private void ReloadCannonsWorkplace()
        {
            if (!_cannonWorkplace.CannonAvailable.Value)
            {
                return;
            }
            // The reload always uses the ammo type chosen on ShipCannons at the moment the task
            // finishes.
            _cannonWorkplace.AddReloadingTask(_shipCannons.ChosenAmmoType.Value);
        }

        private void Shoot(InteractableObjectID chosenAmmoType)
        {
            // The tutorial shooting step advances only for the player's ship.
            if (!_goalCompleted_ShootInEnemy && _cannonWorkplace.ShipRefs is PlayerShipRefs)
            {
                _goalCompleted_ShootInEnemy = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_Shoot);
            }
            float criticalMultiplier = 0;
            _shotCounter++;
            // On every third shot, if the first assigned worker has GunMaster, the crit threshold
            // rises by 1. This reads WorkersAssigned[0], so a worker has to be assigned.
            if (_shotCounter % 3 == 0 && _cannonWorkplace.WorkersAssigned[0].Value.Sailor.SailorStats.SkillsAchieved.Contains(SkillID.GunMaster))
            {
                criticalMultiplier = 1;
            }
            float marksmanshipMultiplier = 0;

            // A first worker with Marksmanship 4 or higher adds 0.1 to the crit threshold.
            if (_cannonWorkplace.WorkersAssigned[0].Value.Sailor.SailorAttributes.GetAtrribute(SailorAttributeID.Marksmanship) >= 4)
            {
                marksmanshipMultiplier = 0.1f;
            }

            _cannonWorkplace.Shoot();
            CombatStatistics combatStatistics = _shipCombatDamageDealer.CombatHandler.GetCombatStatistics(_shipCannons.ShipRefs);
            if (combatStatistics != null)
            {
                combatStatistics.ShotsCount++;

                // Grape shot is counted as a hit as soon as it is fired.
                if (chosenAmmoType == InteractableObjectID.GrapeShot)
                {
                    combatStatistics.HitsCount++;
                }
            }
            GameObject ammoGO = GetAmmo(chosenAmmoType);
            ShotShipAmmo ammo = ammoGO.GetComponent<ShotShipAmmo>();
            float gravityMult = GetGravityMultiplier();
            // E.g. with Physics.gravity.y = -9.81 and the close-range multiplier 3, gravity =
            // -29.43; it is negated to a positive value for the arc solver.
            float gravity = Physics.gravity.y * gravityMult;

            var shipAmmoParams = new ShipAmmoParams(chosenAmmoType, 
                _shipCannons.ShipRefs, 
                Damage.Value,
                Randomizer.GetRandom(0f, 1f) < _shipCannons.CritChance + criticalMultiplier + marksmanshipMultiplier);
                
            // The ammo is given AmmoPool.AddAmmoToPool as its callback, along with the damage
            // dealer and the scaled gravity.
            ammo.Init(shipAmmoParams, AmmoPool.AddAmmoToPool, _shipCombatDamageDealer, gravity);

            Vector3 lowArc, highArc;
            float chosenTom;
            // This first solve is used only for chosenTom, which feeds the lead prediction below;
            // its arcs are overwritten by the second solve.
            CannonsShootMath.SolveBallisticArc(_cannonWorkplace.CannonShootPoint.position,
                _shipCannons.ShipCannonsParams.ShootForce,
                _shootTarget.position, -gravity,
                out lowArc, out highArc, out chosenTom);
            // The target's forward direction is scaled by its current speed, or zeroed when there
            // is no target motor, so a stationary target gets no lead.
            Vector3 shipMoveVector = _shipCannons.TargetTransform.Value.forward;
            shipMoveVector *= _shipCannons.TargetShipMotor != null
                ? _shipCannons.TargetShipMotor.CurrentShipSpeed
                : 0;


            Vector3 chosenPoint = CannonsShootMath.ApproximateTargetPositionBallisticSimple(ammoGO.transform.position,
                _shipCannons.ShipCannonsParams.ShootForce,
                chosenTom,
                _shootTarget.position, shipMoveVector);

            // Scatter radius comes from ShipCannons.GetScatterModifier, applied to cannon accuracy
            // plus the workers' summed attributes. insideUnitCircle lies in the XY plane.
            Vector3 scatteredPoint = Random.insideUnitCircle * _shipCannons.GetScatterModifier(Accuracy.Value + _cannonWorkplace.SummaryWorkersAttributes.Value, false);
            // Rotating forward onto up turns a disc offset (x, y, 0) into (x, 0, -y), so scatter
            // stays horizontal and never changes the aim height.
            Vector3 rotatedPoint = Quaternion.FromToRotation(Vector3.forward, Vector3.up) * scatteredPoint;
            
            Vector3 scatteredTargetPoint = chosenPoint + rotatedPoint;
            CannonsShootMath.SolveBallisticArc(_cannonWorkplace.CannonShootPoint.position,
                _shipCannons.ShipCannonsParams.ShootForce,
                scatteredTargetPoint, -gravity,
                out lowArc, out highArc, out chosenTom);

            // Only the low arc is used; the ammo faces along it and receives it as its impulse.
            ammoGO.transform.forward = lowArc.normalized;
            ammo.AddImpulse(lowArc, _shipCannons.ShipRefs);
        }

        private ShipTarget GetRandomTarget(ShipTarget[] targets)
        {
            
            ShipTarget[] sailsTargets = targets.Where(t => t.ShipTargetTagsID.HasFlag(ShipTargetTagsID.Sails)).ToArray();
           
            // Chain shot prefers targets tagged Sails when any exist; otherwise, and for every
            // other ammo type, any target can be picked.
            if (sailsTargets.Length > 0 && _shipCannons.ChosenAmmoType.Value == InteractableObjectID.ChainShot)
            {
                return sailsTargets[Randomizer.GetRandom(0, sailsTargets.Length)];
            }

            return targets[Randomizer.GetRandom(0, targets.Length)];
        }

        private float GetGravityMultiplier()
        {
            // Non-fort shooters fire with triple gravity when the current target is under 200
            // units away, which gives a steeper, shorter flight.
            if(_shipCannons.DistanceToCurrentTarget < 200 && !(_shipCannons.ShipRefs is FortRefs))
            {
                return 3;
            }
            
            return 1;
        }

        private GameObject GetAmmo(InteractableObjectID type)
        {
            GameObject ammo = null;
            // Any type not listed in the switch falls back to the round shot pool.
            var ammoQueue = AmmoPool.RoundshotPool;
            switch (type)
            {
                case InteractableObjectID.RoundShot:
                    ammoQueue = AmmoPool.RoundshotPool;
                    break;
                case InteractableObjectID.GrapeShot:
                    ammoQueue = AmmoPool.GrapeshotPool;
                    break;
                case InteractableObjectID.ChainShot:
                    ammoQueue = AmmoPool.Chainshotpool;
                    break;
            }
            // A pooled object is reused and moved to the shoot point through Activate; when the
            // pool is empty, the prefab for this type is instantiated under the world root.
            ammo = ammoQueue.Count > 0 ? ammoQueue.Dequeue() : null;
            if (ammo == null)
            {
                ammo = Object.Instantiate(_shipCannons.Ammo.CannonAmmo.First((t => t.Type == type)).Prefab,
                    _cannonWorkplace.CannonShootPoint.position, Quaternion.identity, _worldRoot);
            }
            else
            {
                ammo.GetComponent<ShotShipAmmo>().Activate(_cannonWorkplace.CannonShootPoint.position);
            }
            
            return ammo;
        }
    }
}
