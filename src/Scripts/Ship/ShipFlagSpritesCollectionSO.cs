/*
 * Editor-created asset holding an Inspector-set array of flag entries.
 */
using System;
using UnityEngine;

namespace Ship
{
    [CreateAssetMenu(menuName = "SO/Ship flags holder")]
    public class ShipFlagSpritesCollectionSO : ScriptableObject
    {
        [SerializeField] private FlagInfo[] _flags;
        /// <summary>
        /// Returns the stored array itself, so edits through it change the asset.
        /// </summary>
        public FlagInfo[] Flags => _flags;
    }
}
