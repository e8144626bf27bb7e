/*
 * Drives the player's cannons each battle frame: reads the fire and boarding keys, picks the enemy
 * the camera is looking at as the target, and publishes target and distance changes through static
 * events. Update gathers this frame's input and target before calling the base update. Combat
 * order subscriptions adjust accuracy and crit fields, and boarding copies details of the current
 * target into the combat handler's boarding data before raising the boarding event.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using Ship;
using Game;
using Combat.Naval;
using CameraControl;
using Interactables;
using CaptainSkills;

namespace ShipShooting
{
    public class PlayerShipCannons : ShipCannons
    {
        /// <summary>
        /// Both static events start with an empty handler, so raising them with no subscribers does
        /// not throw.
        /// </summary>
        public static event Action<EntityRefs> OnPlayerTargetChange = (a) => { };
        public static event Action<EntityRefs, bool, float> OnPlayerDistanceToTargetFit = (a, b, c) => { };

        public float BonusDamageMultiplierFromUnlock {get; private set;} = 1f;

        [SerializeField] private AudioSource _audioFireCommand;
        [SerializeField] private Transform _cameraTransform;
        /// <summary>
        /// A dot of 0.95 is roughly 18 degrees off camera forward on the horizontal plane.
        /// </summary>
        private float _minDotBorderForTargetSelection = 0.95f;

        [SerializeField] private float _distanceToShowEnemyPanel = 600f;
        private bool _boardingPossible;

        private List<IDisposable> _disposables = new List<IDisposable>();

        public static bool AnyCannonCanShootRightNow {get; private set;}

        public override void Init(EntityRefs shipRefs, Data.Resourcer resourcer, CombatHandler combatHandler)
        {
            _cameraTransform = ((PlayerShipRefs)shipRefs).Get<CameraControl.CameraControl>().CameraTransform;
            base.Init(shipRefs, resourcer, combatHandler);

            // Every target change is re-raised as OnPlayerTargetChange; AddTo(this) ends the
            // subscription when this component's GameObject is destroyed.
            TargetRefs.Subscribe(PlayerTargetChange).AddTo(this);
        }

        private static void PlayerTargetChange(EntityRefs entityRefs)
        {
            OnPlayerTargetChange(entityRefs);
        }

        public static void PlayerDistanceToTargetFit(EntityRefs entityRefs,bool fitForShow, float distance)
        {
            OnPlayerDistanceToTargetFit(entityRefs, fitForShow, distance);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            foreach (var disposable in _disposables)
                disposable.Dispose();
            _disposables.Clear();
        }

        protected override void Update()
        {
            // While not initialised, dead or outside battle mode nothing below runs, so
            // AnyCannonCanShootRightNow keeps its last value.
            if(!_isInitiated || !_entityStats.IsAlive.Value || GameMode.Me.GameModeID != GameModeID.Battle)
                return;

            AnyCannonCanShootRightNow = BatteryFacingTarget != null && 
                                        BatteryFacingTarget.ShipCannons.Any(t => t.CanShootRightNow) && 
                                        _enemyShipIsInAnyCannonBatteryZone && 
                                        TargetInRange();

            _isShootTriggered = Input.GetKeyDown(KeyCode.F);

            TargetSelectionByCam();

            if(_boardingPossible && Input.GetKeyDown(KeyCode.B))
            {
                StartBoarding();
            }

            // Runs last so the base update works with this frame's shoot key and selected target.
            base.Update();
        }

        void StartBoarding()
        {
            CombatHandler.CurrentBoardingData.Enemy = TargetRefs.Value;
            // The cast truncates, so 37.9 units is stored as 37.
            CombatHandler.CurrentBoardingData.Distance = (int)Vector3.Distance(TargetTransform.Value.position, _shipTransform.position);
            // Trader ships are 0, boss ships 2, any other enemy 1.
            CombatHandler.CurrentBoardingData.EnemyType = TargetRefs.Value is TraderShipRefs ? 0 :
                                                        (TargetRefs.Value is BossEnemyShipRefs ? 2 : 1);
            CombatHandler.CurrentBoardingData.EnemyHullNormalized = TargetRefs.Value.Get<Stats.ShipStats>().GetStat(Stats.StatID.ShipHull).ValueNormalized.Value;
            CombatHandler.CurrentBoardingData.PlayerShipSpeed = (int)ShipRefs.Get<ShipMotor>().CurrentShipSpeed; 
            CombatHandler.CurrentBoardingData.HasGrapeshotInCannons = _cannonsBatteries.Any(t => t.ChosenAmmoType == InteractableObjectID.GrapeShot);

            _combatHandler.StartBoardingEvent();
        }

        protected override void SubscribeShootingParametersToCombatOrders(EntityRefs shipRefs)
        {
            var captainSkillsSpot = UnityEngine.Object.FindObjectOfType<CaptainSkillsHolder>();

            // Find returns null when no such skill is held and the as cast then gives null; the
            // handlers below read these skills only while the matching order is active.
            var betterOrder_FastReloading = captainSkillsSpot.CaptainSkills.Find(t => t is BetterOrder_FastReloading) as BetterOrder_FastReloading;
            var betterOrder_MakeEveryShotCount = captainSkillsSpot.CaptainSkills.Find(t => t is BetterOrder_MakeEveryShotCount) as BetterOrder_MakeEveryShotCount;

            var combatOrders = shipRefs.Get<Combat.Naval.CombatOrders>();
            combatOrders.CombatOrdersDictionary[Combat.Naval.CombatOrderID.ShootaBoyz].IsActive.
                Subscribe(x =>
                {
                    _accuracyModifierFromFastReloading = x ? betterOrder_FastReloading.AccuracyDebuff : 0;
                }).AddTo(combatOrders);

            combatOrders.CombatOrdersDictionary[Combat.Naval.CombatOrderID.MakeEveryShotCount].IsActive.
                Subscribe(x =>
                {
                    // The same order drives two separate subscriptions: a fixed accuracy modifier
                    // of 2 here and the skill's crit bonus below.
                    _accuracyModifierFromMakeEveryShotCount = x ? 2 : 0;
                }).AddTo(combatOrders);

            combatOrders.CombatOrdersDictionary[Combat.Naval.CombatOrderID.MakeEveryShotCount].IsActive.
                Subscribe(x =>
                {
                    _additionalCritFromOrder = x ? betterOrder_MakeEveryShotCount.CritChanceBonus : 0;
                }).AddTo(combatOrders);
        }

        /// <summary>
        /// Each frame updates every enemy's marker and distance broadcast, recomputes whether
        /// boarding is possible, and targets the eligible enemy nearest the camera's view
        /// direction, or nothing.
        /// </summary>
        private void TargetSelectionByCam()
        {
            float minDot = float.MaxValue;
            int selectTargetId = -1;
            // Reset each frame so boarding is offered only while the current target stays within
            // BOARDING_DISTANCE.
            _boardingPossible = false;

            for (int i = 0; i < _combatHandler.EnemiesInCombat.Count; i++)
            {
                var enemyTransform = _combatHandler.EnemiesInCombat[i].EntityTransform;
                var distance = Vector3.Distance(enemyTransform.position, _shipTransform.position);

                var fitForShow = distance < _distanceToShowEnemyPanel;
                // Markers are forced hidden for enemies inside _distanceToShowEnemyPanel, 600
                // units by default, and left visible beyond it.
                _combatHandler.EnemiesInCombat[i].MarkerSpot.ForcedHidden = fitForShow;
                PlayerDistanceToTargetFit(_combatHandler.EnemiesInCombat[i], fitForShow, distance);

                _boardingPossible |= _combatHandler.EnemiesInCombat[i] == TargetRefs.Value && distance < CombatHandler.BOARDING_DISTANCE;

                // Only enemies inside both the panel distance and the cannons' ShootDistance can
                // become targets.
                if(!fitForShow || distance >= _shipCannonsParams.ShootDistance)
                    continue;

                // The camera position is flattened to y = 0; an enemy no farther from that point
                // than the player's ship is skipped.
                float distanceCamToEnemy = Vector3.Distance(Vector3.ProjectOnPlane(_cameraTransform.position, Vector3.up), enemyTransform.position);
                float distanceCamToPlayer = Vector3.Distance(Vector3.ProjectOnPlane(_cameraTransform.position, Vector3.up), _shipTransform.position);
                if(distanceCamToEnemy <= distanceCamToPlayer)
                    continue;

                Vector3 camForward = Vector3.ProjectOnPlane(_cameraTransform.forward, Vector3.up).normalized;
                Vector3 toEnemyFromCam = Vector3.ProjectOnPlane(enemyTransform.position - _cameraTransform.position, Vector3.up).normalized;
                Vector3 toEnemyFromPlayer = Vector3.ProjectOnPlane(enemyTransform.position - _shipTransform.position, Vector3.up).normalized;

                float dotCamToEnemy = Vector3.Dot(camForward, toEnemyFromCam);
                float dotPlayerToEnemy = Vector3.Dot(camForward, toEnemyFromPlayer);

                // An enemy stays a candidate if either the camera-to-enemy or the ship-to-enemy
                // direction is within the threshold of camera forward.
                if(dotCamToEnemy < _minDotBorderForTargetSelection && dotPlayerToEnemy < _minDotBorderForTargetSelection)
                    continue;

                // Scoring uses only the camera dot: dots 0.99 and 0.96 give 0.01 and 0.04, so the
                // first enemy wins; an enemy admitted through the ship dot alone still competes on
                // this score.
                float dif = 1 - dotCamToEnemy;

                if(dif < minDot)
                {
                    minDot = dif;
                    selectTargetId = i; 
                }
            }

            // With no candidate the target is cleared, so looking away drops the current target.
            SetTarget(selectTargetId == -1 ? null : _combatHandler.EnemiesInCombat[selectTargetId]);
        }
    }
}
