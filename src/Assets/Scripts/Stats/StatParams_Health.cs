/*
 * Asset type for the Health stat, creatable from the Stats menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create HealthParams")]
    public class StatParams_Health : StatParams
    {
        public override StatID StatID => global::Stats.StatID.Health;
    }
}
