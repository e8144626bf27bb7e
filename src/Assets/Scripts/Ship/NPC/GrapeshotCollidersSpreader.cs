/*
 * Moves a grapeshot collider outward from its starting local position along one random direction
 * at a fixed speed, and resets it to the start each time it is enabled.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Combat.Naval
{
    public class GrapeshotCollidersSpreader : MonoBehaviour
    {
        #region Fields

        [SerializeField] private float _spreadSpeedMin;
        [SerializeField] private float _spreadSpeedMax;
        [SerializeField] private bool _useRandom;

        private float _spreadSpeed;
        private Vector3 _spreadDir;
        private Transform _transform;
        private Vector3 _startLocalPos;

        #endregion

        #region Methods

        private void Awake()
        {
            _transform = transform;
            _startLocalPos = _transform.localPosition;
            // Direction and speed are picked once per instance, so a re-enabled object repeats the
            // same spread path.
            _spreadDir = _transform.TransformDirection(Random.insideUnitCircle.normalized);
            // Without _useRandom every instance uses the maximum speed.
            _spreadSpeed = _useRandom ? Random.Range(_spreadSpeedMin, _spreadSpeedMax) : _spreadSpeedMax;
        }

        /// <summary>
        /// Awake runs before the first OnEnable, so _transform and the start position are already
        /// set here.
        /// </summary>
        private void OnEnable()
        {
            _transform.localPosition = _startLocalPos;
        }

        private void Update()
        {
            // Uses the game-time delta: speed 4 at a 0.02 s step moves the collider 0.08 units
            // along the direction per frame.
            _transform.localPosition += (_spreadDir * (_spreadSpeed * GameTimeManager.Me.DeltaTime));
        }

        #endregion
    }
}
