/*
 * Asset type for the Morale stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create MoralParams")]
    public class StatParams_Morale : StatParams
    {
        public override StatID StatID => global::Stats.StatID.Morale;
    }
}
