/*
 * Adds state bands to Stat_Base. After each value change it finds the band that contains the
 * normalized value and moves CurrentStatStateIndex to it one index at a time, recording the
 * direction. IsCritical and IsWarning compare the raw value, not the normalized one, against the
 * asset's thresholds.
 */
using UniRx;
using UnityEngine;

namespace Stats
{
    public class Stat : Stat_Base
    {
        public ReactiveProperty<int> CurrentStatStateIndex { get; private set; } = new ReactiveProperty<int>();

        protected StatParams _statParams;

        public Stat(StatParams_Base statParamsBase) : base(statParamsBase)
        {
            // The asset must be a StatParams; the explicit cast throws otherwise.
            _statParams = (StatParams) _statParamsBase;
            // The base constructor already ran this override while _statParams was null, so it
            // returned early; this call picks the starting state.
            ModifyValue(0);
        }

        public bool IsCritical => ValueFLOAT.Value <= _statParams.CriticalValue;

        public bool IsWarning =>
            (ValueFLOAT.Value <= _statParams.WarningValue && ValueFLOAT.Value > _statParams.CriticalValue);

        public StatState CurrentStatState =>
            _statParams.States != null && _statParams.States.Length > 0
                ? _statParams.States[CurrentStatStateIndex.Value]
                : null;

        public int PrevStatStateIndex { get; private set; }

        public StatState.StateTransitionDirection LastTransitionDirection { get; private set; }

        /// <summary>
        /// Nothing assigns this, so it returns 0 unless a subclass overrides it.
        /// </summary>
        public override float AutoModifyFactor { get; }

        public override float ModifyValue(float v, bool isInit = false)
        {
            float changedValue = base.ModifyValue(v, isInit);

            if (_statParams == null || _statParams.States == null)
            {
                return changedValue;
            }

            // The first matching band wins: x is inclusive, y is exclusive, and a full value also
            // matches a band whose y is 1 or more; with no match the state stays as it is.
            for (int i = 0; i < _statParams.States.Length; i++)
            {
                if (ValueNormalized.Value >= _statParams.States[i].NormalizedValue.x &&
                    ValueNormalized.Value < _statParams.States[i].NormalizedValue.y ||
                    ValueNormalized.Value >= 1.0f && _statParams.States[i].NormalizedValue.y >= 1.0f)
                {
                    SetCurrentStatState(i);
                    break;
                }
            }

            return changedValue;
        }

        private void SetCurrentStatState(int stateIndex)
        {
            if (stateIndex == CurrentStatStateIndex.Value)
            {
                return;
            }

            LastTransitionDirection = CurrentStatStateIndex.Value < stateIndex
                ? StatState.StateTransitionDirection.Up
                : StatState.StateTransitionDirection.Down;

            // Stepping one index at a time notifies subscribers of every band crossed, e.g. going
            // from 0 to 3 emits 1, 2 and 3.
            int absDif = Mathf.Abs(CurrentStatStateIndex.Value - stateIndex);
            for (int i = 0; i < absDif; i++)
            {
                CurrentStatStateIndex.Value +=
                    LastTransitionDirection == StatState.StateTransitionDirection.Down ? -1 : +1;
                PrevStatStateIndex = CurrentStatStateIndex.Value;
            }
        }

        protected override void OnModifyValue()
        {
            CheckIsCritical();
        }

        public virtual void CheckIsCritical()
        {
        }
    }
}
