/*
 * Asset holding a serialized int array of sailor experience levels, exposed read-only.
 */
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(menuName = "Stats/Create Sailor exp levels")]
    public class SailorExpLevels : ScriptableObject
    {
        public int[] Levels => _levels;
        [SerializeField] private int[] _levels = null;
    }
}
