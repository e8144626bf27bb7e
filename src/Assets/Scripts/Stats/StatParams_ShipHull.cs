/*
 * Asset type for the ShipHull stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create ship hull")]
    public class StatParams_ShipHull : StatParams
    {
        public override StatID StatID => global::Stats.StatID.ShipHull;
    }
}
