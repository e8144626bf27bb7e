/*
 * Asset type for the Loyalty stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create Loyalty Params")]
    public class StatParams_Loyalty : StatParams
    {
        public override StatID StatID => global::Stats.StatID.Loyalty;
    }
}
