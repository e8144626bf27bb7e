/*
 * Asset type for the Sailing stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create sailing")]
    public class StatParams_Sailing : StatParams
    {
        public override StatID StatID => global::Stats.StatID.Sailing;
    }
}
