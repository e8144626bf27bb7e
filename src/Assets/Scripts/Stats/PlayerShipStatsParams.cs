/*
 * Asset type for player ship stats that adds nothing to EntityStatsParams.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create player ship stats params")]
    public class PlayerShipStatsParams : EntityStatsParams
    {
    }
}
