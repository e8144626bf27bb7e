/*
 * ScriptableObject base holding a stat's name, integer flag, max, start value and per-minute
 * critical effects; subclasses supply the StatID and build the runtime stat.
 */
using UnityEngine;

namespace Stats
{
    public abstract class StatParams_Base : ScriptableObject
    {
        [SerializeField] private string _statName;
        /// <summary>
        /// When true, Stat_Base also keeps a ceiled integer value and its last change.
        /// </summary>
        [SerializeField] protected bool _usingINT = true;
        [SerializeField] protected float _maxValue = 100;
        [SerializeField] protected float _startValue;
        [SerializeField] protected AffectOnStatsContainer[] _affectOnStatsWhenCriticalPerMinute;

        public abstract StatID StatID { get; }

        public abstract Stat_Base CreateStat();

        public string StatName => _statName;

        public bool UsingINT => _usingINT;
        public float MaxValue => _maxValue;
        public float StartValue => _startValue;

        public AffectOnStatsContainer[] AffectOnStatsWhenCriticalPerMinute => _affectOnStatsWhenCriticalPerMinute;

        protected virtual void OnMaxValueChanged()
        {
        }
    }
}
