/*
 * Moves a ship with a Rigidbody, keeping its velocity scaled by the game speed factor and dividing
 * that factor back out for every public speed value. Each FixedUpdate accelerates along the ship's
 * forward axis toward a target speed and brakes forward and sideways motion separately. Each
 * LateUpdate runs the sail and floating simulations, recomputes the target speed from sail wind
 * power, copies the rigidbody position to the ship root and applies rudder yaw. Init must run
 * first, since every update and OnDisable does nothing until it has wired references and
 * subscribed to pause and game-speed events. Pausing freezes the rigidbody and stores its velocity
 * so it can be put back on resume.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using Ship;
using Ship.Buoyancy;
using Ship.Sails;
using Weather;
using SaveSystem;

namespace Ship
{
    [RequireComponent(typeof(ShipSails))]
    [RequireComponent(typeof(Rudder))]
    public class ShipMotor : MonoBehaviour
    {
        /// <summary>
        /// Velocity with the game speed factor divided out. LateUpdate refreshes it while the game
        /// is not paused, and InjectSpeed sets it directly.
        /// </summary>
        public Vector3 PersistentVelocity { get; protected set; }
        public ReactiveProperty<float> TurnSpeed { get; private set; } = new ReactiveProperty<float>();
        public float TurnSpeedBonus_Riggers { get; set; }
        public float TurnSpeedBonus_Helm { get; set; }
        public float TurnSpeedBonus_Helmsman { get; set; }
        public float TurnSpeedBonus_WorkingMode { get; protected set; }

        /// <summary>
        /// Nothing here calls this, so callers must run it after changing any bonus or rudder
        /// factor. Before Init assigns Rudder, the rudder terms count as zero.
        /// </summary>
        public void UpdateTurnSpeed() =>
            TurnSpeed.Value = TurnSpeedBonus_Riggers + TurnSpeedBonus_Helm + TurnSpeedBonus_Helmsman + TurnSpeedBonus_WorkingMode +
                              (Rudder != null ? Rudder.ShipTurnSpeedBonusFactor_FromOrder + Rudder.ShipTurnSpeedBonusFactor_FromCaptainSkill : 0);

        [SerializeField] protected Rigidbody _rigidbody;
        private CapsuleCollider _rbCollider;

        protected EntityRefs _shipRefs;
        protected Transform _shipRootXZ;
        protected Transform _shipRoot;

        public Rudder Rudder { get; protected set; }

        protected ShipSails _sails;

        public ShipSails Sails => _sails;
        public float CurrentShipSpeed { get; private set; }
        public float CurrentShipSpeedForUI { get; private set; }

        protected FloatingBody _floatingBody;

        Stats.ShipStats _shipStats;

        /// <summary>
        /// Shows the target speed once the UI speed is within 1 of it. For example, a target of 10
        /// and a UI speed of 9.5 differ by 0.5, giving 0.4 × 10 = 4.
        /// </summary>
        public float FakeCurrentShipSpeed => _magicNumber * (Mathf.Abs(_targetShipSpeedNormalized - CurrentShipSpeedForUI) < 1 ? _targetShipSpeedNormalized : CurrentShipSpeedForUI);
        /// <summary>
        /// Rounds up, so a target of 10.1 gives ceil(4.04) = 5. A target of zero or less gives 0.
        /// </summary>
        public int FakeMaxShipSpeed => _targetShipSpeedNormalized <= 0 ? 0 : Mathf.CeilToInt(_magicNumber * _targetShipSpeedNormalized);
        public int FakeMaxShipSpeedWithoutSailsState => _sails.MAXShipSpeedAbsolute <= 0 ? 0 : Mathf.CeilToInt(_magicNumber * _sails.MAXShipSpeedAbsolute);
        public int FakeMaxShipSpeedWithoutSailsStateBeltetor => _sails.MAXShipSpeedAbsoluteBeltetor <= 0 ? 0 : Mathf.CeilToInt(_magicNumber * _sails.MAXShipSpeedAbsoluteBeltetor);

        [SerializeField] protected float _accelerationSpeed = 40;
        [SerializeField] protected float _forwardDecelerationSpeed = 20;
        [SerializeField] protected float _sideDecelerationFactor = 5;
        private float _magicNumber = 0.4f;
        float _empireFuryTierSpeedModifier = 0.05f;

        public float MaxShipSpeed => _sails.MAXShipSpeedAbsolute;
        public float NormalizedShipSpeed { get; protected set; }

        Workplaces.Riggers _riggers;
        
        float _internalSpeed;
        /// <summary>
        /// Holds the velocity across a pause so it can be re-applied on resume.
        /// </summary>
        Vector3 _savedVelocity;
        protected float _targetShipSpeed;
        private float _targetShipSpeedNormalized;

        /// <summary>
        /// Guards every update method and OnDisable, so nothing runs or unsubscribes before Init
        /// has wired the references.
        /// </summary>
        protected bool _isInitiated = false;
        bool _isPaused = false;

        Empire.EmpiresFury _empiresFury;

        public virtual void Init(ShipData shipData, ShipRefs shipRefs)
        {
            GameTimeManager.OnGamePauseToggle += OnGamePaused;
            GameTimeManager.OnGameSpeedChangedFrom += OnGameSpeedChangedFrom;

            // Only player ship motors react to map-border turn-backs.
            if (this is PlayerShipMotor)
                WorldMap.MapBorders.OnShipTurnBack += OnShipTurnBackByMapBorder;

            Rudder = GetComponent<Rudder>();
            _shipRefs = shipRefs;

            _shipRootXZ = _shipRefs.XZRotatableRoot;
            _shipRoot = _shipRefs.EntityTransform;

            _rbCollider = _rigidbody.GetComponent<CapsuleCollider>();

            // The rigidbody starts at rest on the ship root with its yaw only. Pitch stays on the
            // root transform.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.transform.position = _shipRoot.position;
            _rigidbody.transform.rotation = Quaternion.Euler(0, _shipRoot.eulerAngles.y, 0);

            _floatingBody = _shipRefs.Get<FloatingBody>();
            _shipStats = _shipRefs.Get<Stats.ShipStats>();
            
            GetShipSails();

            // Non-player ships look up empire fury here, and LateUpdate uses it to raise their
            // target speed.
            if(!(this is PlayerShipMotor))
                _empiresFury = FindObjectOfType<Empire.EmpiresFury>();

            _isInitiated = true;

        }
        
        public void SetRiggers(Workplaces.Riggers riggers)
        {
            _riggers = riggers;
        }

        private void OnDisable()
        {
            if (!_isInitiated)
                return;
            
            GameTimeManager.OnGamePauseToggle -= OnGamePaused;
            GameTimeManager.OnGameSpeedChangedFrom -= OnGameSpeedChangedFrom;

            WorldMap.MapBorders.OnShipTurnBack -= OnShipTurnBackByMapBorder;
        }

        public void MultiplyRBMass(float multiplier)
        {
            _rigidbody.mass *= multiplier;
        }
        
        /// <summary>
        /// Injecting zero also sets the target speed to 0, so FixedUpdate does not re-accelerate
        /// before the next LateUpdate recomputes it.
        /// </summary>
        public void ForceStop()
        {
            _rigidbody.velocity = Vector3.zero; 
            _rigidbody.angularVelocity = Vector3.zero;
            InjectSpeed(Vector3.zero);
        }

        private void OnGamePaused(bool v)
        {
            // Repeated notifications with an unchanged state are ignored, so a second pause cannot
            // overwrite the saved velocity.
            if (_isPaused == v)
                return;

            _isPaused = v;

            // The speed factor is divided out only in Travel speed mode. On resume the saved value
            // is added back as a velocity change.
            if (v)
                _savedVelocity = _rigidbody.velocity / (MonoSingleton<GameTimeManager>.Me.CurrentGameTimeSpeed.Value == GameTimeSpeed.Travel ? MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor : 1f);

            _rigidbody.isKinematic = v;

            if (v == false)
                InjectSpeed(_savedVelocity);
        }

        protected void InjectSpeed(Vector3 v)
        {
            // v is added on top of the current velocity. It then becomes the persistent, saved and
            // target speed values, and floating restarts.
            _rigidbody.AddForce(v, ForceMode.VelocityChange);
            PersistentVelocity = v;
            _savedVelocity = v;
            _targetShipSpeed = v.magnitude;
            _floatingBody.InitFloating();
        }

        private void OnGameSpeedChangedFrom(float from, float to)
        {
            // Rescales the existing velocity by the ratio of the new speed factor to the old one,
            // so going from 1 to 3 triples it.
            _rigidbody.velocity *= to / from;
        }

        protected virtual void GetShipSails()
        {
            _sails = GetComponent<ShipSails>();
        }

        public virtual void TeleportShip(Vector3 newPos)
        {
            _rigidbody.transform.position = newPos;
            SyncXZShipPosition();
        }

        protected virtual void Update()
        {
            if(!_isInitiated)
                return;
        }

        protected virtual void FixedUpdate()
        {
            if(!_isInitiated)
                return;
            
            // Scaled by the speed factor to match the velocity, which is stored already scaled.
            float acceleration = CalcAcceleration() * Time.fixedDeltaTime * MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor;

            // Works in ship-local space, with z as forward and x as sideways.
            var normVel = _shipRoot.InverseTransformDirection(_rigidbody.velocity + _shipRoot.forward * acceleration);

            float deceleration = CalcForwardDeceleration() * Time.fixedDeltaTime * MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor;
            // Sideways braking is the forward base rate times the side factor, 20 × 5 = 100 per
            // second by default, so drift dies much faster than forward motion.
            float sideDeceleration = _forwardDecelerationSpeed * _sideDecelerationFactor * Time.fixedDeltaTime * MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor;

            // MoveTowards stops at zero, so braking halts the ship but never reverses it.
            normVel.z = Mathf.MoveTowards(normVel.z, 0, deceleration);
            normVel.x = Mathf.MoveTowards(normVel.x, 0, sideDeceleration);

            _rigidbody.velocity = _shipRoot.TransformDirection(normVel);
        }

        protected virtual float CalcAcceleration()
        {
            // No thrust once at or above the target. Any excess speed is shed only by braking.
            if (!(_rigidbody.velocity.magnitude < _targetShipSpeed))
                return 0;
            
            // Each rigger with fitness 4 or more adds 5%, so three such riggers give 40 × 1.15 =
            // 46. This requires SetRiggers to have been called.
            return _accelerationSpeed * (1 + _riggers.RiggersWithFitness_4_AndMoreCount.Value * 0.05f );
        }

        protected virtual float CalcForwardDeceleration()
        {
           // A lowered anchor doubles forward braking.
           return _forwardDecelerationSpeed * (_sails.IsAnchorRaised.Value ? 1 : 2);
        }

        protected virtual void LateUpdate()
        {
            if(!_isInitiated)
                return;
            
            // Sails and floating are simulated before the target speed reads from them.
            _sails.SimulateSails();
            _floatingBody.SimulateFloating();

            _targetShipSpeed = CalcShipTargetSpeed();
            
            if (!(this is PlayerShipMotor))
                _targetShipSpeed *= (1 + _empireFuryTierSpeedModifier * _empiresFury.CurrentTierModified);
           
            CurrentShipSpeed = _rigidbody.velocity.magnitude / MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor;

            // While paused, the UI speed and PersistentVelocity keep their pre-pause values.
            if (!MonoSingleton<GameTimeManager>.Me.GameIsPaused)
            {
                CurrentShipSpeedForUI = CurrentShipSpeed;
                PersistentVelocity = _rigidbody.velocity / MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor;
            }

            _targetShipSpeedNormalized = _targetShipSpeed / MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor;

            // Ratio of rigidbody speed to sail maximum speed, or 0 when the maximum is 0.
            NormalizedShipSpeed = (MaxShipSpeed == 0) ? 0 : _rigidbody.velocity.magnitude / MaxShipSpeed;

            SyncXZShipPosition();
            ApplyYaw();
        }

        protected virtual float CalcShipTargetSpeed()
        {
            // A dead ship gets a target of 0, so it only brakes.
            return _sails.CurrentForwardWindPowerInSailsAbsolute * MonoSingleton<GameTimeManager>.Me.CurrentSpeedFactor *
                   (_shipStats.IsAlive.Value ? 1 : 0);
        }

        protected virtual void SyncXZShipPosition()
        {
            _shipRoot.position = _rigidbody.position;
            // Raises the collider by the magnitude of the waterline offset plus the tilt root's
            // local height.
            _rbCollider.center = new Vector3(0, Mathf.Abs(_floatingBody._waterlineOffset) + _shipRootXZ.localPosition.y, 0);
        }

        protected virtual void ApplyYaw()
        {
            // Dead ships stop turning.
            if (!_shipStats.IsAlive.Value)
                return;

            // Copies the rigidbody yaw to the root, then gives the rigidbody the tilt root's full
            // rotation before adding this frame's yaw.
            UpdateShipYRotation(_rigidbody.transform.eulerAngles.y);
            _rigidbody.transform.rotation = _shipRootXZ.rotation;

            // For example, rudder 0.5 × turn speed 20 × delta 0.02 gives 0.2 degrees.
            float deltaYaw = Rudder.RudderValue * TurnSpeed.Value * MonoSingleton<GameTimeManager>.Me.DeltaTimeClamped;

            _rigidbody.transform.rotation *= Quaternion.Euler(0, deltaYaw, 0);
        }

        public void InitRotation(float eulerY)
        {
            UpdateShipYRotation(eulerY);
            _rigidbody.transform.rotation = Quaternion.Euler(0, _shipRoot.eulerAngles.y, 0);
        }

        private void UpdateShipYRotation(float eulerY)
        {
            // Keeps the root's pitch, replaces its yaw and drops any roll.
            _shipRoot.rotation = Quaternion.Euler(_shipRoot.rotation.eulerAngles.x, eulerY, 0);
        }

        private void OnShipTurnBackByMapBorder()
        {
            // Turns the ship around by 180 degrees.
            InitRotation(_rigidbody.transform.eulerAngles.y - 180);

            var savedVelocity = _rigidbody.velocity;
            
            _rigidbody.isKinematic = true;
            _rigidbody.isKinematic = false;
            
            // Applies the opposite of the pre-turn velocity as a velocity change, so the ship
            // heads back the way it came.
            _rigidbody.AddForce(-savedVelocity, ForceMode.VelocityChange);
        }
    }
}
