/*
 * Asset type for the CrewFatigue stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create crew fatigue")]
    public class StatParams_CrewFatigue : StatParams
    {
        public override StatID StatID => global::Stats.StatID.CrewFatigue;
    }
}
