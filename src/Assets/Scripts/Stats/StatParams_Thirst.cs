/*
 * Asset type with no StatID override, so StatID returns the enum's default.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create HydrationParams")]
    public class StatParams_Thirst : StatParams
    {
    }
}
