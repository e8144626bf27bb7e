/*
 * Drives a ship's or fort's cannon batteries each frame: it holds a target entity, tests range and
 * each battery's firing arc, and tells the first battery facing the target to try to shoot. Init
 * must run first; it wires equipment, working-mode and combat-order streams into the cannons and
 * batteries, and Update does nothing until Init sets the initiated flag. The chosen ammo and the
 * attacked ship system flow from the public setters into every battery, and an ammo change can
 * force a different target group. GetScatterModifier combines angle, gunner skill, orders, cannon
 * accuracy and distance into a scatter category. Reload tasks are queued when a target is set or
 * when the chosen ammo appears on the ship.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System.Linq;
using Interactables;
using ShipResources;
using Combat.Naval;
using Stats;
using Ship;
using TMPro;
using Workplaces;
using Data;

namespace ShipShooting
{
    /// <summary>
    /// Expects at least one battery in the list, with both a left and a right battery present; a
    /// bottom battery is optional and is null-checked wherever it is read.
    /// </summary>
    public class ShipCannons : MonoBehaviour
    {
        [SerializeField] protected Transform _shipTransform;
        [SerializeField] protected ShipCannonsParams _shipCannonsParams;
        public ShipCannonsParams ShipCannonsParams => _shipCannonsParams;

        protected float _additionalCritFromOrder;
        /// <summary>
        /// Sums the asset's base chance, 0.4 while MakeEveryShotCount is active, and the target's
        /// bonus for enemies. For example, 0.1 + 0.4 + 0 = 0.5 against a target with no bonus; with
        /// no target, only the first two terms count.
        /// </summary>
        public float CritChance => _shipCannonsParams.CritChance + _additionalCritFromOrder + (_targetStats != null ? _targetStats.AdditionalCritChanceForEnemy : 0);

        [SerializeField] protected List<CannonsBattery> _cannonsBatteries;
        
        [SerializeField] protected CannonAmmoSO _cannonAmmo;
        
        [SerializeField] protected LayerMask _terrainLayerMask;

        public ReactiveProperty<InteractableObjectID> ChosenAmmoType { get; private set; } = new ReactiveProperty<InteractableObjectID>();

        public ReactiveProperty<StatID> TargetSystemToAttack { get; private set; } = new ReactiveProperty<StatID>();

        public ShipTargetsGroup ChosenTargetGroup { get; private set; }
        
        public List<CannonsBattery> CannonBatteries => _cannonsBatteries;
        /// <summary>
        /// Each side lookup scans the list on every call and returns the first battery on that
        /// side, or null if there is none.
        /// </summary>
        public CannonsBattery LeftCannonBattery => _cannonsBatteries.FirstOrDefault(t => t.CannonBatteryShipSide == CannonBatteryShipSideID.Left);
        public CannonsBattery RightCannonBattery => _cannonsBatteries.FirstOrDefault(t => t.CannonBatteryShipSide == CannonBatteryShipSideID.Right);
        public CannonsBattery BottomCannonBattery => _cannonsBatteries.FirstOrDefault(t => t.CannonBatteryShipSide == CannonBatteryShipSideID.Bottom);

        public CannonAmmoSO Ammo => _cannonAmmo;

        public LayerMask TerrainLayerMask => _terrainLayerMask;

        public ReactiveProperty<Transform> TargetTransform { get; private set; } = new ReactiveProperty<Transform>();
        
        protected EntityStats _entityStats;

        private ShipMotor _targetShipMotor;
        public ShipMotor TargetShipMotor => _targetShipMotor;
        private EntityStats _targetStats;

        private ShipTargetsCollection _shipTargetsCollection;
        
        private ShipCombatDamageDealer _shipCombatDamageDealer;

        private Resourcer _resourcer;
        
        protected CannonsBattery _batteryFacingTarget;
        public CannonsBattery BatteryFacingTarget => _batteryFacingTarget;

        private ShipResourcesHolder _shipResourcesHolder;

        private EntityEquipment _entityEquipment;
        
        private WorkingMode.WorkingModeOnShip _workingModeOnShip;

        protected CombatHandler _combatHandler;

        public EntityRefs ShipRefs { get; protected set; }
        
        /// <summary>
        /// Set from combat orders: -4 while ShootaBoyz is active, otherwise 0.
        /// </summary>
        protected int _accuracyModifierFromFastReloading;
        /// <summary>
        /// Set to +2 while MakeEveryShotCount is active, otherwise 0.
        /// </summary>
        protected int _accuracyModifierFromMakeEveryShotCount;
        public int AdditionalAccuracyModifier => _accuracyModifierFromMakeEveryShotCount + _accuracyModifierFromFastReloading;
        
        /// <summary>
        /// Written during arc tests by every battery that passes the outward-side check, so it
        /// keeps the value of the last such battery tested.
        /// </summary>
        private float _accuracyModifierFromAngle;
        public float AccuracyModifierFromAngle => _accuracyModifierFromAngle;
        
        private int _accuracyModifierFromDistance;
        public int AccuracyModifierFromDistance => _accuracyModifierFromDistance;

        public ReactiveProperty<int> SummaryWorkersAccuracySkillCeiled_Left { get; private set; } = new ReactiveProperty<int>();
        
        public ReactiveProperty<int> SummaryWorkersAccuracySkillCeiled_Right { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> SummaryWorkersAccuracySkillCeiled_Bottom { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<float> SummaryWorkersAccuracySkillFloat_Left { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> SummaryWorkersAccuracySkillFloat_Right { get; private set; } = new ReactiveProperty<float>();
        
        public ReactiveProperty<float> SummaryWorkersAccuracySkillFloat_Bottom { get; private set; } = new ReactiveProperty<float>();
        
        /// <summary>
        /// Refreshed in Update after the shot check, and left unchanged while there is no target.
        /// </summary>
        public float DistanceToCurrentTarget { get; protected set; }

        private AccuracyToScatter _accuracyToScatter;

        public AccuracyToScatter AccuracyToScatterID => _accuracyToScatter;
        
        /// <summary>
        /// True only in frames where a battery faced the target and was told to try shooting.
        /// </summary>
        protected bool _enemyShipIsInAnyCannonBatteryZone;
        
        private List<Resource> _ammoResources = new List<Resource>();

        public ReactiveProperty<EntityRefs> TargetRefs { get; private set; } = new ReactiveProperty<EntityRefs>();

        protected bool _isInitiated;
        
        protected bool _isShootTriggered;


        /// <summary>
        /// Latches once the gunner quest step reports completion, which stops further gunner
        /// checks.
        /// </summary>
        private bool _goalCompleted_AssignGunners;
        private bool _goalCompleted_SelectChainShot;

        #region shooting modifiers

        private readonly Dictionary<float, float> _accuracyModifiers = new();
        
        /// <summary>
        /// Uses the absolute dot, so leaning fore or aft gives the same result. Pairs are scanned
        /// in the dictionary's enumeration order, and the value of the first pair whose key is at
        /// or below the dot is returned; if no pair matches, the result is 99.
        /// </summary>
        private float GetShootingScatterModifierFromAngle(float dot)
        {
            dot = Mathf.Abs(dot);
            foreach (KeyValuePair<float, float> pair in _accuracyModifiers)
            {
                if (dot >= pair.Key)
                {
                    return pair.Value;
                }
            }
            return 99;
        }

        #endregion
        
        /// <summary>
        /// Must be called once before Update does anything. It caches the ship's components, wires
        /// cannons, batteries, orders, gunners and ammo events, and sets the initiated flag last.
        /// </summary>
        public virtual void Init(EntityRefs shipRefs, Resourcer resourcer, CombatHandler combatHandler)
        {
            ShipRefs = shipRefs;
            _entityEquipment = shipRefs.Get<EntityEquipment>();
            _entityStats = shipRefs.Get<EntityStats>();
            _resourcer = resourcer;
            // Looked up before InitCannons because each cannon receives this dealer during its own
            // initialization.
            _shipCombatDamageDealer = FindObjectOfType<ShipCombatDamageDealer>();
            _shipResourcesHolder = shipRefs.Get<ShipResourcesHolder>();
            _combatHandler = combatHandler;
            // Non-player ships get true and the player's ship gets false; the flag is passed to
            // every TryToShoot call.
            _isShootTriggered = !(shipRefs is PlayerShipRefs);
            // Only the player's ship fetches a working mode, so InitCannons subscribes cannons to
            // working-mode changes only for that ship.
            if(shipRefs is PlayerShipRefs) _workingModeOnShip = shipRefs.Get<WorkingMode.WorkingModeOnShip>();
            InitCannons(_resourcer.ResourcesCollection);

            // Defaults to the first battery so skill lookups have a battery before the first
            // frame; this requires a non-empty list.
            _batteryFacingTarget = _cannonsBatteries[0];

            // Forts skip combat orders, so their order-based accuracy and crit bonuses stay 0.
            if (!(shipRefs is FortRefs))
            {
                SubscribeShootingParametersToCombatOrders(shipRefs);
            }

            // Left and right are dereferenced without a null check, so both must exist. A skill
            // change on any side refreshes all three summaries.
            LeftCannonBattery.SummaryFightSkill.Subscribe(UpdateSummaryAccuracyWorkersSkill).AddTo(this);
            RightCannonBattery.SummaryFightSkill.Subscribe(UpdateSummaryAccuracyWorkersSkill).AddTo(this);
            BottomCannonBattery?.SummaryFightSkill.Subscribe(UpdateSummaryAccuracyWorkersSkill).AddTo(this);
            // Gunner assignment is watched only on the player's ship, for every worker slot of
            // every cannon, and feeds the gunner quest check.
            if (ShipRefs is PlayerShipRefs)
            {
                if (LeftCannonBattery != null)
                {
                    foreach (ShipCannon shipCannon in LeftCannonBattery.ShipCannons)
                    {
                        foreach (ReactiveProperty<Tasks.TaskWorker> workersAssigned in shipCannon.CannonWorkplace.WorkersAssigned)
                        {
                            workersAssigned.Subscribe(x => OnAnyGunnerChanged()).AddTo(this);
                        }
                    }
                }
                
                if (RightCannonBattery != null)
                {
                    foreach (ShipCannon shipCannon in RightCannonBattery.ShipCannons)
                    {
                        foreach (ReactiveProperty<Tasks.TaskWorker> workersAssigned in shipCannon.CannonWorkplace.WorkersAssigned)
                        {
                            workersAssigned.Subscribe(x => OnAnyGunnerChanged()).AddTo(this);
                        }
                    }
                }
                
                if (BottomCannonBattery != null)
                {
                    foreach (ShipCannon shipCannon in BottomCannonBattery.ShipCannons)
                    {
                        foreach (ReactiveProperty<Tasks.TaskWorker> workersAssigned in shipCannon.CannonWorkplace.WorkersAssigned)
                        {
                            workersAssigned.Subscribe(x => OnAnyGunnerChanged()).AddTo(this);
                        }
                    }
                }
            }
            
            // Every ammo type listed in the asset must exist in the ship's available resources;
            // OnDisable removes the handler again.
            foreach (CannonAmmo cannonAmmoVal in _cannonAmmo.CannonAmmo)
            {
                Resource resource = _shipResourcesHolder.AvailableResources[cannonAmmoVal.Type];
                _ammoResources.Add(resource);
                resource.OnResourceAppearedOnShip += AddReloadingTaskWhenAmmoResourceAppeared;
            }
            
            _isInitiated = true;
        }

        private void InitCannons(ResourcesCollectionSO resourcesCollection)
        {
            Transform worldMap = FindObjectOfType<World.WorldInitializer>().transform;
            // Equipment slots are indexed by a running count across all batteries in list order.
            // Slot n therefore belongs to the nth cannon overall, and the equipment list needs at
            // least as many slots as there are cannons.
            int cannonIndex = 0;
            foreach (CannonsBattery cannonBattery in _cannonsBatteries)
            {
                cannonBattery.Init();

                foreach (ShipCannon shipCannon in cannonBattery.ShipCannons)
                {
                    shipCannon.InitCannon(this, _shipCombatDamageDealer, worldMap, resourcesCollection);
                    _entityEquipment.Equipment[ItemAssignmentID.Cannons][cannonIndex].Subscribe(shipCannon.OnEquipmentUpdate).AddTo(this);
                    if (_workingModeOnShip)
                    {
                        _workingModeOnShip.CurrentWorkingModeParams.Subscribe(shipCannon.OnWorkingModeParamsUpdate).AddTo(this);
                    }

                    cannonIndex++;
                }
            }
        }
        
        /// <summary>
        /// Subscriptions are tied to the CombatOrders object's lifetime, and only orders present in
        /// its dictionary are wired; a missing order leaves its modifiers at 0.
        /// </summary>
        protected virtual void SubscribeShootingParametersToCombatOrders(EntityRefs shipRefs)
        {
            var combatOrders = shipRefs.Get<CombatOrders>();

            if (combatOrders.CombatOrdersDictionary.ContainsKey(CombatOrderID.ShootaBoyz))
            {
                combatOrders.CombatOrdersDictionary[CombatOrderID.ShootaBoyz].IsActive.Subscribe(x =>
                {
                    _accuracyModifierFromFastReloading = (x ? -4 : 0);
                }).AddTo(combatOrders);
            }
            if (combatOrders.CombatOrdersDictionary.ContainsKey(CombatOrderID.MakeEveryShotCount))
            {
                combatOrders.CombatOrdersDictionary[CombatOrderID.MakeEveryShotCount].IsActive.Subscribe(x =>
                {
                    _accuracyModifierFromMakeEveryShotCount = (x ? 2 : 0);
                }).AddTo(combatOrders);
                // The same order also grants +0.4 crit chance while it is active.
                combatOrders.CombatOrdersDictionary[CombatOrderID.MakeEveryShotCount].IsActive.Subscribe(x =>
                {
                    if(x)
                        _additionalCritFromOrder = 0.4f;
                    else
                        _additionalCritFromOrder = 0;

                }).AddTo(combatOrders);
            }
        }

        /// <summary>
        /// Undoes the ammo event wiring from Init and disposes every battery; subscriptions added
        /// to this component end when the component is destroyed, not here.
        /// </summary>
        protected virtual void OnDisable()
        {
            foreach (Resource ammoResource in _ammoResources)
            {
                ammoResource.OnResourceAppearedOnShip -= AddReloadingTaskWhenAmmoResourceAppeared;
            }

            foreach (CannonsBattery cannonBattery in _cannonsBatteries)
            {
                cannonBattery.Dispose();
            }
        }
        
        /// <summary>
        /// The argument is ignored. Each call rereads every battery's current skill and stores both
        /// the raw float and its ceiling (for example, 2.3 becomes 3).
        /// </summary>
        private void UpdateSummaryAccuracyWorkersSkill(float v)
        {
            SummaryWorkersAccuracySkillFloat_Left.Value = LeftCannonBattery.SummaryFightSkill.Value;
            SummaryWorkersAccuracySkillCeiled_Left.Value = Mathf.CeilToInt(SummaryWorkersAccuracySkillFloat_Left.Value);
            
            SummaryWorkersAccuracySkillFloat_Right.Value = RightCannonBattery.SummaryFightSkill.Value;
            SummaryWorkersAccuracySkillCeiled_Right.Value = Mathf.CeilToInt(SummaryWorkersAccuracySkillFloat_Right.Value);
            
            if (BottomCannonBattery != null)
            {
                SummaryWorkersAccuracySkillFloat_Bottom.Value = BottomCannonBattery.SummaryFightSkill.Value;
                SummaryWorkersAccuracySkillCeiled_Bottom.Value = Mathf.CeilToInt(SummaryWorkersAccuracySkillFloat_Bottom.Value);
            }
        }

        /// <summary>
        /// Checks only the left and right batteries for at least one assigned worker.
        /// </summary>
        private void OnAnyGunnerChanged()
        {
            if (!_goalCompleted_AssignGunners)
            {
                bool any = false;
                foreach (ShipCannon shipCannon in LeftCannonBattery.ShipCannons)
                {
                    if (shipCannon.CannonWorkplace.WorkersAssigned.Any(t => t.Value != null))
                    {
                        any = true;
                        break;
                    }
                }
                foreach (ShipCannon shipCannon in RightCannonBattery.ShipCannons)
                {
                    if (shipCannon.CannonWorkplace.WorkersAssigned.Any(t => t.Value != null))
                    {
                        any = true;
                        break;
                    }
                }

                if (any)
                {
                    _goalCompleted_AssignGunners = Quests.QuestsAccessor.IterateScenarioQuestStepByStep(Quests.QuestScenarioID.TTR_HaveAllGunnersAssigned);
                }
            }
        }

        /// <summary>
        /// Only a resource matching the currently chosen ammo type triggers a reload scan.
        /// </summary>
        private void AddReloadingTaskWhenAmmoResourceAppeared(Resource resource)
        {
            if (resource.InteractableObjectType == ChosenAmmoType.Value)
            {
                CheckForReloadingTask();
            }
        }

        /// <summary>
        /// Assigning the same target again does nothing. A null target clears the cached stats,
        /// motor, transform and targets collection; a new target pushes its targets collection to
        /// every battery and triggers a reload scan.
        /// </summary>
        public void SetTarget(EntityRefs targetRefs)
        {
            if (targetRefs == TargetRefs.Value) return;
            TargetRefs.Value = targetRefs;

            if (TargetRefs.Value == null)
            {
                _targetStats = null;
                _targetShipMotor = null;
                TargetTransform.Value = null;
                _shipTargetsCollection = null;
                return;
            }

            var entStats = TargetRefs.Value.Get<EntityStats>(); 
            _targetStats = entStats;

            // Ships are tracked through their motor's transform; forts have no motor and use their
            // entity transform.
            if (!(TargetRefs.Value is FortRefs))
            {
                _targetShipMotor = TargetRefs.Value.Get<ShipMotor>();
                TargetTransform.Value = _targetShipMotor.transform;
            }
            else
            {
                TargetTransform.Value = TargetRefs.Value.EntityTransform;
            }

            _shipTargetsCollection = TargetRefs.Value.Get<ShipTargetsCollection>();
            SetCannonBatteriesTargetsCollection(_shipTargetsCollection);

            CheckForReloadingTask();
        }

        /// <summary>
        /// Queues a reload with the chosen ammo on each cannon that needs one and whose
        /// CannonAvailable flag is set.
        /// </summary>
        private void CheckForReloadingTask()
        {
            foreach (CannonsBattery cannonBattery in _cannonsBatteries)
            {
                foreach (ShipCannon shipCannon in cannonBattery.ShipCannons)
                {
                    if (CheckIfShouldReloadCannon(shipCannon.CannonWorkplace))
                    {
                        if(shipCannon.CannonWorkplace.CannonAvailable.Value)
                            shipCannon.CannonWorkplace.AddReloadingTask(ChosenAmmoType.Value);
                    }
                }
            }
        }
        
        /// <summary>
        /// A cannon needs reloading when it is not ready to shoot and is either idle or already
        /// running a reloading task; any other task blocks it.
        /// </summary>
        private bool CheckIfShouldReloadCannon(Cannon cannonWorkplace)
        {
            if (cannonWorkplace.ReadyToShoot.Value) return false;
            
            if (cannonWorkplace.CurrentTask.Value != null && 
                cannonWorkplace.CurrentTask.Value.TaskParams.TaskID != Tasks.TaskID.CannonReloading) return false;

            return true;
        }

        private void SetCannonBatteriesTargetsCollection(ShipTargetsCollection shipTargetsCollection)
        {
            foreach (CannonsBattery cannonBattery in _cannonsBatteries)
            {
                cannonBattery.SetTargetsCollection(shipTargetsCollection);
            }
        }
        
        /// <summary>
        /// Skips everything until Init has run, while the ship is dead, and outside battle mode.
        /// </summary>
        protected virtual void Update()
        {
            if (!_isInitiated || !_entityStats.IsAlive.Value || Game.GameMode.Me.GameModeID != Game.GameModeID.Battle) return;

            CheckShootPossibility();

            if (TargetTransform.Value != null)
            {
                // Measured after the shot check, so anything that reads DistanceToCurrentTarget
                // during CheckShootPossibility sees the previous frame's value.
                DistanceToCurrentTarget = Vector3.Distance(_shipTransform.position, TargetTransform.Value.position);
            }
        }

        /// <summary>
        /// Sets the chosen ammo and pushes it to every battery. If the current target group cannot
        /// be hit with that ammo, the attacked system is switched. On the player's ship, choosing
        /// chain shot also advances a quest step until that step reports completion.
        /// </summary>
        public void UpdateBatteryAmmo(InteractableObjectID ammoType)
        {
            if (!_goalCompleted_SelectChainShot && ShipRefs is PlayerShipRefs)
            {
                if (ammoType == InteractableObjectID.ChainShot)
                    _goalCompleted_SelectChainShot = Quests.QuestsAccessor.IterateScenarioQuestStepByStep(Quests.QuestScenarioID.TTR_SelectChainShot);
            }
            
            ChosenAmmoType.Value = ammoType;
            
            foreach (CannonsBattery cannonBattery in _cannonsBatteries)
            {
                cannonBattery.SetCannonsAmmoType(ammoType);
            }

            UpdateAvailableShipTargetGroupsOnAmmoChange();
        }

        private void UpdateBatteryShipTarget(ShipTargetsGroup targetsGroup)
        {
            ChosenTargetGroup = targetsGroup;
            
            foreach (CannonsBattery cannonBattery in _cannonsBatteries)
            {
                cannonBattery.SetTargetGroup(targetsGroup);
            }
        }

        private void UpdateAvailableShipTargetGroupsOnAmmoChange()
        {
            // Does nothing until a target group with a TargetableFrom list has been chosen.
            if (ChosenTargetGroup == null || ChosenTargetGroup.TargetableFrom == null) return;
            
            if(!ChosenTargetGroup.TargetableFrom.Contains(ChosenAmmoType.Value))
            {
                // Takes the first group in ShipTargetsInfo that lists the new ammo and attacks its
                // stat type; First throws if no group lists it.
                SelectSystemToAttack(
                    _resourcer.ShipTargetsInfo.GetStatTypeFromTargetGroup(
                        _resourcer.ShipTargetsInfo.ShipTargetsGroups.First(t => t.TargetableFrom.Contains(ChosenAmmoType.Value))),
                    TargetRefs.Value);
            }
        }


        /// <summary>
        /// When the target is out of range, the method returns before the angle check, so the
        /// facing battery keeps its previous value.
        /// </summary>
        private void CheckShootPossibility()
        {
            _enemyShipIsInAnyCannonBatteryZone = false;

            if (!TargetInRange()) return;

            CheckBatteriesAngles();

            if (_batteryFacingTarget == null) return;

            _batteryFacingTarget.TryToShoot(_isShootTriggered);
            _enemyShipIsInAnyCannonBatteryZone = true;
        }

        /// <summary>
        /// Batteries are tried in list order and the first whose arc contains the target wins, so
        /// list order sets priority where arcs overlap.
        /// </summary>
        private void CheckBatteriesAngles()
        {
            _batteryFacingTarget = null;

            foreach (CannonsBattery cannonBattery in _cannonsBatteries)
            {
                Vector3 toTarget = (TargetTransform.Value.position - _shipTransform.position).normalized;

                if (TargetInCannonBatteryAngle(cannonBattery, toTarget))
                {
                    _batteryFacingTarget = cannonBattery;
                    return;
                }
            }
        }

        /// <summary>
        /// Repeating the current stat does nothing; otherwise the stat is mapped to its target
        /// group, which becomes the chosen group on every battery.
        /// </summary>
        public void SelectSystemToAttack(StatID statID, EntityRefs entityRefs)
        {
            if (TargetSystemToAttack.Value == statID) return;

            TargetSystemToAttack.Value = statID;

            ShipTargetsGroup targetsGroup = _resourcer.ShipTargetsInfo.GetTargetGroupByStatType(statID);
            UpdateBatteryShipTarget(targetsGroup);
        }
        
        protected bool TargetInRange()
        {
            if (TargetTransform.Value == null) return false;
            
            // Compares squared lengths to avoid a square root; for example, a shoot distance of
            // 400 allows squared distances up to 160000.
            if ((TargetTransform.Value.position - _shipTransform.position).sqrMagnitude > _shipCannonsParams.ShootDistance * _shipCannonsParams.ShootDistance) return false;            
            
            return true;
        }

        /// <summary>
        /// A battery qualifies when the target lies on its outward side and the dot with its
        /// along-side axis falls within ShootArcDot, bounds included.
        /// </summary>
        private bool TargetInCannonBatteryAngle(CannonsBattery cannonsBattery, Vector3 toTarget)
        {
            if (Vector3.Dot(GetForwardOfCannonBattery(cannonsBattery.CannonBatteryShipSide), toTarget) < 0) return false;

            // For the right battery, a target straight to starboard gives 0 and one 45 degrees
            // ahead gives about 0.707. For the left battery the axis is reversed, so a target
            // ahead gives a negative value.
            float dot = Vector3.Dot(GetPerpendicularOfCannonBattery(cannonsBattery.CannonBatteryShipSide), toTarget);
            // Set before the arc test, so a battery that is then rejected still leaves its angle
            // modifier.
            _accuracyModifierFromAngle = GetShootingScatterModifierFromAngle(dot);
   
            if (dot < cannonsBattery.ShootArcDot.x || dot > cannonsBattery.ShootArcDot.y) return false;

            return true;
        }

        /// <summary>
        /// Outward direction per side: -right for left, right for right, astern for bottom, and the
        /// ship's forward for any other side.
        /// </summary>
        private Vector3 GetForwardOfCannonBattery(CannonBatteryShipSideID side)
        {
            Vector3 forward = _shipTransform.forward;

            switch (side)
            {
                case CannonBatteryShipSideID.Left:
                    forward = -_shipTransform.right;
                    break;
                case CannonBatteryShipSideID.Right:
                    forward = _shipTransform.right;
                    break;
                case CannonBatteryShipSideID.Bottom:
                    forward = -_shipTransform.forward;
                    break;
            }

            return forward;
        }

        /// <summary>
        /// The axis the arc is measured along: astern for left, forward for right, starboard for
        /// bottom, and forward for any other side.
        /// </summary>
        private Vector3 GetPerpendicularOfCannonBattery(CannonBatteryShipSideID side)
        {
            Vector3 perpendicular = _shipTransform.forward;

            switch (side)
            {
                case CannonBatteryShipSideID.Left:
                    perpendicular = -_shipTransform.forward;
                    break;
                case CannonBatteryShipSideID.Right:
                    perpendicular = _shipTransform.forward;
                    break;
                case CannonBatteryShipSideID.Bottom:
                    perpendicular = _shipTransform.right;
                    break;
            }

            return perpendicular;
        }
        
        /// <summary>
        /// Returns 1 when there is no facing battery or no target. Otherwise it returns the dot of
        /// the ship's forward with the direction to the target (1 straight ahead, -1 straight
        /// astern), whichever battery is facing.
        /// </summary>
        public float FacingBatteryToTargetDot()
        {
            if (_batteryFacingTarget == null || TargetTransform.Value == null) return 1f;

            Vector3 toTarget = (TargetTransform.Value.position - _shipTransform.position).normalized;

            return Vector3.Dot(_shipTransform.forward, toTarget);
        }

        /// <summary>
        /// Adds the angle modifier, the facing battery's gunner skill, both order modifiers and the
        /// cannon's accuracy, then scales the sum by the distance percentage. The result is mapped
        /// to a scatter category whose integer value is returned; the distance modifier and the
        /// category are also stored in fields.
        /// </summary>
        public float GetScatterModifier(float cannonAccuracy, bool clamp = false)
        {
            _accuracyModifierFromDistance = _shipCannonsParams.GetAccuracyModifierByDistance(DistanceToCurrentTarget);
            // With clamp set, negative angle and distance modifiers count as 0.
            float accuracyFinal = (clamp ? Mathf.Max(_accuracyModifierFromAngle, 0) : _accuracyModifierFromAngle) +
                                  WorkerSkillOnCurrentBattery() +
                                  _accuracyModifierFromMakeEveryShotCount +
                                  _accuracyModifierFromFastReloading +
                                  cannonAccuracy;
            // Example: 5 + 3 + 2 + 0 + 4 = 14 at a distance modifier of 100 stays 14, which is
            // Medium. Beyond every distance entry the modifier is -50, giving -7 (Low), or 0 with
            // clamp. A large sum such as 60 at -50 becomes -30, which is Miss.
            accuracyFinal *= (clamp ? Mathf.Max(_accuracyModifierFromDistance, 0) : _accuracyModifierFromDistance) / 100f;

            if (accuracyFinal <= -25) _accuracyToScatter = AccuracyToScatter.Miss;
            else if (accuracyFinal < 10) _accuracyToScatter = AccuracyToScatter.Low;
            else if (accuracyFinal < 15) _accuracyToScatter = AccuracyToScatter.Medium;
            else _accuracyToScatter = AccuracyToScatter.High;

            return (int)_accuracyToScatter;;
        }

        /// <summary>
        /// A facing battery that is neither the left nor the right one, including none at all,
        /// reads the bottom skill, or 0 when there is no bottom battery.
        /// </summary>
        public int WorkerSkillOnCurrentBattery()
        {
            if (_batteryFacingTarget == LeftCannonBattery)
            {
                return SummaryWorkersAccuracySkillCeiled_Left.Value;
            }
            else if (_batteryFacingTarget == RightCannonBattery)
            {
                return SummaryWorkersAccuracySkillCeiled_Right.Value;
            }
            else
            {
                if (BottomCannonBattery == null) return 0;
                
                return SummaryWorkersAccuracySkillCeiled_Bottom.Value;
            }
        }
    }
}
