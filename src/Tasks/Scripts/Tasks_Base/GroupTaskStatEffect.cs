/*
 * A serializable pair of a stat ID and a float effect value, set in the inspector and exposed
 * read-only.
 */
using Stats;
using System;
using UnityEngine;

namespace Tasks
{
    [Serializable]
    public class GroupTaskStatEffect
    {
        [SerializeField] private StatID _statID;
        [SerializeField] private float _effectValue;

        public StatID StatID => _statID;
        public float EffectValue => _effectValue;
    }
}
