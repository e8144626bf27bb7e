/*
 * Asset listing the stat parameters; SailorStats.Init creates one Stat per entry, in order.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create SailorStatsParams")]
    public class SailorStatsParams : ScriptableObject
    {
        public StatParams[] StatsParams => _statsParams;
        
        [SerializeField] private StatParams[] _statsParams;
    }
}
