/*
 * Serializable band of a stat's normalized value, holding a name, effects applied while the stat
 * sits in the band, and separate effects chosen by transition direction.
 */
using System;
using UnityEngine;

namespace Stats
{
    [Serializable]
    public class StatState
    {
        public enum StateTransitionDirection
        {
            Up,
            Down
        }

        [SerializeField] private StateTransitionEffect _stateTransitionEffectDown = new StateTransitionEffect("On down");
        [SerializeField] private StateTransitionEffect _stateTransitionEffectUp = new StateTransitionEffect("On up");
        [SerializeField] string Name;
        /// <summary>
        /// x is the inclusive lower bound and y the exclusive upper bound of ValueNormalized for
        /// this band.
        /// </summary>
        [SerializeField] private Vector2 _valueNormalized;

        [Space(10f)] [SerializeField] private StateEffect[] _stateEffects;

        public string NamePublic => Name;
        public Vector2 NormalizedValue => _valueNormalized;
        public StateTransitionEffect StateTransitionEffectDown => _stateTransitionEffectDown;
        public StateTransitionEffect StateTransitionEffectUp => _stateTransitionEffectUp;
        public StateEffect[] StateEffects => _stateEffects;
    }
}
