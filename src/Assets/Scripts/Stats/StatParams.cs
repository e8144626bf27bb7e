/*
 * Stat asset that adds critical and warning thresholds and value bands; CreateStat uses reflection
 * to build the Stats class named after StatID.
 */
using System;
using UnityEngine;

namespace Stats
{
    public class StatParams : StatParams_Base
    {
        [SerializeField, Range(0, 100)] protected float _criticalValue = 25f;
        [SerializeField, Range(0, 100)] protected float _warningValue = 50f;
        [SerializeField] private StatState[] _states;

        public override StatID StatID { get; }

        public float CriticalValue => _criticalValue;
        public float WarningValue => _warningValue;

        public StatState[] States => _states;

        public override Stat_Base CreateStat()
        {
            // Throws when no such class exists; StatID.ShipHull resolves to Stats.ShipHull.
            return (Stat_Base) Activator.CreateInstance(Type.GetType($"Stats.{StatID}", true), new object[] { this });
        }
    }
}
