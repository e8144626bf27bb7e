/*
 * Player version of ShipMotor. It stays idle until Activate, then restores the saved velocity and
 * applies the working mode's turn speed. It keeps the ship's position consistent across
 * floating-origin shifts and teleports, and emits evenly spaced points for the map path. Init must
 * run before Activate; until Activate, all three update methods skip the base logic. FixedUpdate
 * is also skipped while the travel system reports travelling.
 */
using CYNOVIA;
using Stats;
using UniRx;
using UnityEngine;
using System;

namespace Ship
{
    public class PlayerShipMotor : ShipMotor
    {
        /// <summary>
        /// Distance between consecutive points sent through OnShipStepForMapPath.
        /// </summary>
        [SerializeField] protected float _stepMagnitude;

        /// <summary>
        /// Multiplies rather than sets, so each call doubles the speed again: two calls turn 1 into
        /// 4.
        /// </summary>
        public void SetAccelerationSpeedBonus()
        {
            _accelerationSpeed *= 2f;
        }

        /// <summary>
        /// Last emitted map path point; each step is measured from here.
        /// </summary>
        private Vector3 _prevStepPositionForPath;

        private CameraControl.CameraControl _cameraControl;
        private Vector3 _velocityOnLoading;
        private World.TravelSystem _travelSystem;

        private Vector3 startPos;
        private Vector3 endPos;
        private float startTime;
        private float endTime;

        public void Init(SaveSystem.ShipData shipData, ShipRefs shipRefs, World.TravelSystem travelSystem)
        {
            _travelSystem = travelSystem;
            base.Init(shipData, shipRefs);
            // Reset after base.Init so the update methods stay idle until Activate is called.
            _isInitiated = false;

            _cameraControl = GetComponentInParent<EntityRefs>().Get<CameraControl.CameraControl>();
            _prevStepPositionForPath = _shipRoot.position;

            // AddTo(this) disposes the subscription when this component is destroyed.
            _shipRefs.Get<WorkingMode.WorkingModeOnShip>().CurrentWorkingModeParams.Subscribe(OnWorkingModeChanged).AddTo(this);
            // Only the saved X and Z velocity is restored, with Y zeroed; it is applied in
            // Activate, not here.
            _velocityOnLoading = new Vector3(shipData.SavedVelocityX.Value, 0f, shipData.SavedVelocityZ.Value);
        }

        public void Activate()
        {
            InjectSpeed(_velocityOnLoading);
            _isInitiated = true;
        }

        protected override void GetShipSails()
        {
            _sails = GetComponent<PlayerShipSails>();
        }

        private void OnWorkingModeChanged(WorkingMode.WorkingModeParams workingModeParams)
        {
            TurnSpeedBonus_WorkingMode = workingModeParams.TurnSpeed;
            UpdateTurnSpeed();
        }

        private void Awake()
        {
            // The origin event is static, so OnDestroy removes the handler to stop a destroyed
            // motor being called.
            FloatingOriginMC.OnOriginUpdate += OnOriginUpdate;
        }

        private void OnDestroy()
        {
            FloatingOriginMC.OnOriginUpdate -= OnOriginUpdate;
        }

        /// <summary>
        /// Shifts only X and Z by the new origin. For example, a ship at (1200, 5, 800) with origin
        /// (1000, 0, 1000) moves to (200, 5, -200). The path anchor is reset so the shift is not
        /// recorded as a path step.
        /// </summary>
        private void OnOriginUpdate(Vector3 newOrigin)
        {
            var shipPos = _rigidbody.transform.position;
            shipPos.x -= newOrigin.x;
            shipPos.z -= newOrigin.z;
            _rigidbody.transform.position = shipPos;
            _prevStepPositionForPath = _rigidbody.transform.position;
            SyncXZShipPosition();
        }

        /// <summary>
        /// Like TeleportShip, it moves the rigidbody and resets the path anchor before syncing, so
        /// the next step is measured from the new spot.
        /// </summary>
        public void JumpToWorldPos(Vector3 newWorldPos)
        {
            _rigidbody.transform.position = newWorldPos;
            _prevStepPositionForPath = _rigidbody.transform.position;
            SyncXZShipPosition();
        }

        public override void TeleportShip(Vector3 newPos)
        {
            _rigidbody.transform.position = newPos;
            _prevStepPositionForPath = newPos;
            SyncXZShipPosition();
        }

        /// <summary>
        /// The no-op default handler lets Invoke be called without a null check.
        /// </summary>
        public event Action<Vector3> OnShipStepForMapPath = _ => { };

        [SerializeField] private float _maxDebugAccDecModifier = 20f;
        private float _currDebugAccDecModifier = 1f;
        private int _testStopFactor = 1;

        protected override void Update()
        {
            // DOTween is advanced manually every frame, even before Activate, using
            // GameTimeManager's delta as the tween time and Time.deltaTime as the unscaled time.
            DG.Tweening.DOTween.ManualUpdate(MonoSingleton<GameTimeManager>.Me.DeltaTime, Time.deltaTime);

            if (!_isInitiated)
            {
                return;
            }

            base.Update();
        }

        protected override void FixedUpdate()
        {
            if (!_isInitiated || _travelSystem.IsTravelling.Value)
            {
                return;
            }

            base.FixedUpdate();

            // The camera's world parent is realigned after physics and again in LateUpdate.
            _cameraControl.AlignWorldParentToShip();
        }

        protected override void LateUpdate()
        {
            if (!_isInitiated)
            {
                return;
            }

            base.LateUpdate();
            _cameraControl.AlignWorldParentToShip();
        }

        protected override float CalcAcceleration()
        {
            // Adds the modifier only when it is above 1; at its starting value of 1f nothing is
            // added.
            return base.CalcAcceleration() + (_currDebugAccDecModifier > 1f ? _currDebugAccDecModifier : 0f);
        }

        protected override float CalcShipTargetSpeed()
        {
            // A factor of 1 leaves the target speed unchanged; 0 would make it zero.
            return base.CalcShipTargetSpeed() * _testStopFactor;
        }

        protected override void SyncXZShipPosition()
        {
            base.SyncXZShipPosition();


            // Emits at most one point per sync, placed exactly _stepMagnitude from the anchor
            // along the movement. With a step of 10, an anchor at (0, 0, 0) and the ship at (25,
            // 0, 0), the point (10, 0, 0) is emitted and becomes the anchor. The next sync emits
            // (20, 0, 0) if the ship is still 10 or more away.
            if ((_shipRootXZ.position - _prevStepPositionForPath).magnitude >= _stepMagnitude)
            {
                var newPosition = _prevStepPositionForPath +
                                  Vector3.ClampMagnitude(
                                      _shipRootXZ.position - _prevStepPositionForPath,
                                      _stepMagnitude);
                OnShipStepForMapPath.Invoke(newPosition);
                _prevStepPositionForPath = newPosition;
            }
        }
    }
}
