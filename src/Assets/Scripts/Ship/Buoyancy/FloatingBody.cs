/*
 * Eases a ship's height and its pitch and roll toward targets from buoyancy behaviours, and adds a
 * random tilt and a growing drop once sinking starts. Init must run first: it finds the transforms
 * through EntityRefs in the parents and has the verticality behaviour compute its target.
 * InitFloating snaps the moving transform to the current targets. SimulateFloating, called once
 * per step by outside code, moves a bounded amount toward them. The applied rotation is the
 * behaviour angles in _currentEuler plus the sink tilt in _currentAnglesByLocalAxis.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class FloatingBody : MonoBehaviour
    {
        /// <summary>
        /// Per-axis magnitude range in degrees for the random sink tilt; StartSink picks a value
        /// between min and max, with a random sign for X and Z.
        /// </summary>
        [SerializeField] 
        private Vector3 _sinkAnglesByLocalAxisClampMin = new Vector3(30f, 0f, 10f);
        
        [SerializeField] 
        private Vector3 _sinkAnglesByLocalAxisClampMax = new Vector3(80f, 0f, 40f);

        /// <summary>
        /// Degrees the sink tilt may move on each axis per unit of clamped delta time.
        /// </summary>
        [SerializeField] 
        private Vector3 _sinkSpeedByLocalAxis = Vector3.one;

        [SerializeField]
        private float _sinkYSpeed = 1;

        public bool IsSinking { get; protected set; }

        [SerializeField]
        public float _waterlineOffset;

        /// <summary>
        /// Depth accumulated while sinking, subtracted from the target height.
        /// </summary>
        private float _sinkYValue = 0f;

        [Header("Behaviours")]
        [SerializeField]
        private BuoyancyBehaviour _pitch;
        [SerializeField]
        private BuoyancyBehaviour _roll;
        [SerializeField] 
        private Verticality _verticality;

        /// <summary>
        /// Vertical speed is this base times a distance factor: 2.5 units from the target with the
        /// default 5 gives a factor of 0.5, so half speed.
        /// </summary>
        [Space(5), SerializeField] 
        private float _baseVerticalSpeed = 1f;
        [SerializeField] 
        private float _distForFullVertSpeed = 5f;
        [Space(5), SerializeField] 
        private float _basePitchSpeed = 1f;
        [SerializeField] 
        private float _angleForFullPitchSpeed = 45f;
        [SerializeField] 
        private float _baseYawSpeed = 1f;
        [SerializeField] 
        private float _angleForFullYawSpeed = 45f;
        [SerializeField] 
        private float _baseRollSpeed = 1f;
        [SerializeField] 
        private float _angleForFullRollSpeed = 45f;
        /// <summary>
        /// Scales rotation when the current angle is not larger in magnitude than the target, and
        /// vertical motion when the target is below the ship.
        /// </summary>
        [Space(5), SerializeField] 
        private float _alignmentSpeedModifier = 1f;

        private Transform _yRotatable;
        /// <summary>
        /// Receives both the height changes and the pitch, roll and sink rotation.
        /// </summary>
        private Transform _xzRotatable;

        private Vector3 _targetPosition;
        private Vector3 _targetEuler;
        private Vector3 _currentEuler;

        private Vector3 _targetAnglesByLocalAxis;
        private Vector3 _currentAnglesByLocalAxis;
        
        /// <summary>
        /// GetComponentInParent also checks this object. Must run before InitFloating or
        /// SimulateFloating, which both use _xzRotatable.
        /// </summary>
        public void Init()
        {
            var er = GetComponentInParent<EntityRefs>();
            _yRotatable = er.EntityTransform;
            _xzRotatable = er.XZRotatableRoot;
            _verticality.CalculateTargetYPosition();
        }

        private Vector3 CalcTargetEuler()
        {
            // Y stays zero: only pitch on X and roll on Z come from behaviours.
            Vector3 targetEuler = Vector3.zero;
            targetEuler.x += _pitch.GetValue();
            targetEuler.z += _roll.GetValue();
            return targetEuler;
        }

        public void InitFloating()
        {
            // Same target as ApplyVerticalShipPosition, but applied at once with no easing.
            _targetPosition.y = _verticality.GetValue() + _waterlineOffset;
            
            var position = _xzRotatable.position;
            var targetXZPosition = new Vector3(position.x, _targetPosition.y - _sinkYValue, position.z);
            _xzRotatable.position = targetXZPosition;

            _xzRotatable.localRotation = Quaternion.Euler(_currentEuler + _currentAnglesByLocalAxis);
        }
        
        public void SimulateFloating()
        {
            // Without a GameTimeManager nothing moves, since every step is scaled by its clamped
            // delta time.
            if (MonoSingleton<GameTimeManager>.Me == null)
            {
                return;
            }
            _targetEuler = CalcTargetEuler();
            // The step is delta time times a factor that shrinks as the gap closes: current 10,
            // target 30 and full-speed angle 45 give 20/45 ≈ 0.44 of base speed. The alignment
            // modifier applies because |10| < |30|. MoveTowards never overshoots the target.
            _currentEuler.x = Mathf.MoveTowards(_currentEuler.x, _targetEuler.x,
                                               MonoSingleton<GameTimeManager>.Me.DeltaTimeClamped * 
                                               GetRotateFactor(
                                                            _currentEuler.x, 
                                                                _targetEuler.x, 
                                                            _angleForFullPitchSpeed) *
                                               _basePitchSpeed * 
                                               (Mathf.Abs(_currentEuler.x) > Mathf.Abs(_targetEuler.x) ? 1f : _alignmentSpeedModifier));
            _currentEuler.y = _xzRotatable.localRotation.y;
            _currentEuler.z = Mathf.MoveTowards(_currentEuler.z, _targetEuler.z, 
                                               MonoSingleton<GameTimeManager>.Me.DeltaTimeClamped *
                                               GetRotateFactor(
                                                                   _currentEuler.z, 
                                                                   _targetEuler.z,
                                                                   _angleForFullRollSpeed) * 
                                               _baseRollSpeed * 
                                               (Mathf.Abs(_currentEuler.z) > Mathf.Abs(_targetEuler.z) ? 1f : _alignmentSpeedModifier));
            
            // While sinking, depth grows linearly and the tilt eases toward its random target at
            // the per-axis sink speeds, with the Y tilt fixed at zero.
            if (IsSinking)
            {
                _sinkYValue += MonoSingleton<GameTimeManager>.Me.DeltaTimeClamped * _sinkYSpeed;

                if (_currentAnglesByLocalAxis != _targetAnglesByLocalAxis)
                {
                    _currentAnglesByLocalAxis = new Vector3(
                        Mathf.MoveTowards(_currentAnglesByLocalAxis.x, _targetAnglesByLocalAxis.x, MonoSingleton<GameTimeManager>.Me.DeltaTimeClamped * _sinkSpeedByLocalAxis.x),
                        0f,
                        Mathf.MoveTowards(_currentAnglesByLocalAxis.z, _targetAnglesByLocalAxis.z, MonoSingleton<GameTimeManager>.Me.DeltaTimeClamped * _sinkSpeedByLocalAxis.z));
                }
            }
            
            // Height is applied before the combined rotation is written.
            ApplyVerticalShipPosition();
            _xzRotatable.localRotation = Quaternion.Euler(_currentEuler + _currentAnglesByLocalAxis);
        }

        /// <summary>
        /// Needs a GameTimeManager instance; SimulateFloating checks for one before calling this.
        /// The factor uses the distance to the target without the sink depth. From height 3 toward
        /// target 0 with full distance 5, the factor is 0.6. The target is below, so the alignment
        /// modifier also applies.
        /// </summary>
        public void ApplyVerticalShipPosition()
        {
            _targetPosition.y = _verticality.GetValue() + _waterlineOffset;
            
            var position = _xzRotatable.position;
            var targetXZPosition = new Vector3(position.x,
                                               Mathf.MoveTowards(position.y,
                                                                 _targetPosition.y - _sinkYValue,
                                                                 MonoSingleton<GameTimeManager>.Me.DeltaTimeClamped *
                                                                 GetDistFactor(
                                                                               position.y,
                                                                               _targetPosition.y,
                                                                               _distForFullVertSpeed) *
                                                                 _baseVerticalSpeed *
                                                                 (_targetPosition.y < position.y ? _alignmentSpeedModifier : 1f)), position.z);
            _xzRotatable.position = targetXZPosition;
        }

        public void StartSink()
        {
            IsSinking = true;
            
            // X and Z each get an independent 50% chance of a negative sign.
            Vector3 dir = new Vector3(Random.Range(0f, 1f) < 0.5f ? -1 : 1, 0f, Random.Range(0f, 1f) < 0.5f ? -1 : 1);
            // With the default X range of 30 to 80, the pitch tilt target lands between 30 and 80
            // degrees in either direction.
            _targetAnglesByLocalAxis = new Vector3(dir.x * Random.Range(_sinkAnglesByLocalAxisClampMin.x, _sinkAnglesByLocalAxisClampMax.x), dir.y * Random.Range(_sinkAnglesByLocalAxisClampMin.y, _sinkAnglesByLocalAxisClampMax.y), dir.z * Random.Range(_sinkAnglesByLocalAxisClampMin.z, _sinkAnglesByLocalAxisClampMax.z));
        }
        
        /// <summary>
        /// Fraction of full speed, clamped to 0..1: an angle gap at or beyond the denominator moves
        /// at full speed.
        /// </summary>
        private float GetRotateFactor(float angleCurrent, float angleTarget, float denominator) =>
            Mathf.Clamp(Mathf.Abs(angleCurrent - angleTarget) / denominator, 0, 1f);
        
        private float GetDistFactor(float from, float to, float denominator) =>
            Mathf.Clamp(Mathf.Abs(from - to) / denominator, 0, 1f);
    }
}
