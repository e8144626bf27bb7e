/*
 * Holds a stat's float value, clamped between 0 and a max made of the asset's max plus two
 * bonuses, and publishes it as reactive float and normalized values, plus a ceiled integer value
 * when the asset uses integers. Every change goes through ModifyValue, which returns how far the
 * value actually moved.
 */
using UniRx;
using UnityEngine;

namespace Stats
{
    public abstract class Stat_Base
    {
        protected StatParams_Base _statParamsBase;

        protected float _bonusMaxValue;
        protected float _bonusMaxValue2;

        public ReactiveProperty<int> ValueINT { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> LastINTDelta { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<float> ValueFLOAT { get; private set; } = new ReactiveProperty<float>();
        public ReactiveProperty<float> ValueNormalized { get; private set; } = new ReactiveProperty<float>();

        public abstract float AutoModifyFactor { get; }

        public virtual StatParams_Base StatParamsBase => _statParamsBase;

        public virtual StatParams StatParams => _statParamsBase as StatParams;

        protected Stat_Base(StatParams_Base statParamsBase)
        {
            _statParamsBase = statParamsBase;
            // This virtual call runs derived overrides before their constructors have set their
            // own fields.
            SetValue(statParamsBase.StartValue);
        }

        public void SetBonusMaxValue(float v)
        {
            _bonusMaxValue = v;
        }

        public void SetBonusMaxValue2(float v)
        {
            _bonusMaxValue2 = v;
        }

        /// <summary>
        /// Changing a bonus does not touch the current value or ValueNormalized until the next
        /// ModifyValue; e.g. 100 + 20 + 0 gives 120.
        /// </summary>
        public float MaxValue => _statParamsBase.MaxValue + _bonusMaxValue + _bonusMaxValue2;

        public virtual void LoadStatValue(float value)
        {
            SetValue(value);
        }

        private void SetValue(float v)
        {
            // Zeroing first makes the load an absolute set that still clamps: loading 150 with max
            // 100 gives 100.
            ValueFLOAT.Value = 0;
            ModifyValue(v, true);
        }

        public virtual float ModifyValue(float v, bool isInit = false)
        {
            float newValue = Mathf.Clamp(ValueFLOAT.Value + v, 0, MaxValue);
            float absChanged = Mathf.Abs(ValueFLOAT.Value - newValue);

            ModifyValueINT(newValue);

            // Forced notification means subscribers fire even when the value is unchanged,
            // including on a zero change.
            ValueFLOAT.SetValueAndForceNotify(newValue);

            ValueNormalized.Value = ValueFLOAT.Value / MaxValue;

            if (!isInit)
            {
                OnModifyValue();
            }

            return absChanged;
        }
        protected virtual void OnModifyValue(){}

        private void ModifyValueINT(float newValue)
        {
            if (_statParamsBase.UsingINT)
            {
                int roundingValue = Mathf.CeilToInt(newValue);

                if (ValueINT.Value != roundingValue)
                {
                    // The delta is taken from the previous integer: going from 13 to 10.4 gives a
                    // new integer of 11 and a delta of CeilToInt(-2.6) = -2.
                    LastINTDelta.SetValueAndForceNotify(Mathf.CeilToInt(newValue - ValueINT.Value));
                }

                ValueINT.SetValueAndForceNotify(roundingValue);
            }
        }
    }
}
