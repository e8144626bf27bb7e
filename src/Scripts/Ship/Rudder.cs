/*
 * Holds rudder state: its value, input direction, base rotate speed plus a settable bonus, and a
 * turn-speed factor from a manoeuvre order. Turning rudder control off takes effect after 0.1
 * seconds and is skipped if control is turned back on in that window.
 */
using Combat.Naval;
using UniRx;
using UnityEngine;

namespace Ship
{
    public class Rudder : MonoBehaviour
    {
        [Header("Defaults")]
        [SerializeField] protected float _defaultAngle;
        [SerializeField] protected float _maxTurnBackSpeed = 5f;
        [SerializeField, Min(0.1f)] protected float _rotateSpeed;

        /// <summary>
        /// Set through SetBonusRotateSpeed; RotateSpeed returns only the base _rotateSpeed.
        /// </summary>
        protected float _bonusRotateSpeed;
        public float RotateSpeed => _rotateSpeed;

        public void SetBonusRotateSpeed(float v)
        {
            _bonusRotateSpeed = v;
        }

        protected int                     _input;
        protected bool                    _canRotateRudder;
        public    bool                    CanRotateRudder                    => _canRotateRudder;
        public    float                   ShipTurnSpeedBonusFactor_FromOrder { get; private set; }
        public    float                   ShipTurnSpeedBonusFactor_FromCaptainSkill { get; protected set; }
        public    float                   RudderValue { get; protected set; }
        public    int                     Dir         { get; protected set; }
        protected bool                    _isWheelWasReset;
        protected ShipMotor               _shipMotor;

        public virtual void Start()
        {
            _shipMotor = GetComponent<ShipMotor>();
            RudderValue = _defaultAngle;
        }
        /// <summary>
        /// Deactivating schedules DelayedDeactivateRudder 0.1 seconds later. If control is
        /// reactivated before then, _isWheelWasReset is true again, so the input and rudder value
        /// are kept.
        /// </summary>
        public void ChangeRudderControlState(bool active)
        {
            _isWheelWasReset = active;
            if (!active)
            {
                Invoke(nameof(DelayedDeactivateRudder), 0.1f);
                
            }

            _canRotateRudder = active;
        }

        public virtual void SubscribeRotateSpeedToManeuverOrder(CombatOrder order)
        {
            // The factor is 3 while the order is active and 0 otherwise, for as long as this
            // component lives.
            order.IsActive.Subscribe(x => { ShipTurnSpeedBonusFactor_FromOrder = x ? 3f : 0f; }).AddTo(this);
        }

        protected void DelayedDeactivateRudder()
        {
            if (!_isWheelWasReset)
            {
                _input           = 0;
                RudderValue = 0;
            }
        }
    }
}
