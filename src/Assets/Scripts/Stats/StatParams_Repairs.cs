/*
 * Asset type for the Repairs stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create repairs")]
    public class StatParams_Repairs : StatParams
    {
        public override StatID StatID => global::Stats.StatID.Repairs;
    }
}
