/*
 * Asset type for the ShipCleanliness stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create ship cleanliness")]
    public class StatParams_ShipCleanliness : StatParams
    {
        public override StatID StatID => global::Stats.StatID.ShipCleanliness;
    }
}
