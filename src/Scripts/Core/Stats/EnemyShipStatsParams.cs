/*
 * Asset type for enemy stat parameters, created from the Stats asset menu.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create enemy ship stats params")]
    public class EnemyShipStatsParams : EntityStatsParams
    {
        
    }
}
