/*
 * Base asset holding the stat parameter array that entity stats build from.
 */
using UnityEngine;

namespace Stats
{
    public abstract class EntityStatsParams : ScriptableObject
    {
        public StatParams_Base[] StatsParams => _statsParams;

        [SerializeField] private StatParams_Base[] _statsParams;
    }
}
