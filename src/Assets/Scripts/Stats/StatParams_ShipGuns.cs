/*
 * Asset type for the ShipGuns stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create ship guns")]
    public class StatParams_ShipGuns : StatParams
    {
        public override StatID StatID => global::Stats.StatID.ShipGuns;
    }
}
