/*
 * Serializable transition effect ID and value; the constructor's label goes into a field that is
 * serialized but hidden from the Inspector.
 */
using System;
using UnityEngine;

namespace Stats
{
    [Serializable]
    public class StateTransitionEffect
    {
        [SerializeField, HideInInspector] private string _effectLabel;
        [SerializeField] private StateTransitionEffectID _effectID;
        [SerializeField] private float _value;

        public StateTransitionEffectID EffectID => _effectID;
        public float Value => _value;

        public StateTransitionEffect(string label)
        {
            _effectLabel = label;
        }
    }
}
