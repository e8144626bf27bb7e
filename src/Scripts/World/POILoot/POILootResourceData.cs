/*
 * One weighted row in a barrel or chest loot table: which resource, its chance weight, and the
 * minimum and maximum amount LootSelector rolls between.
 */
using Interactables;
using UnityEngine;

namespace POILoot
{
    [System.Serializable]
    public class POILootResourceData
    {
        [SerializeField] private InteractableObjectID _resourceID;
        public InteractableObjectID ResourceID { get { return _resourceID; } }

        /// <summary>
        /// Added cumulatively by LootSelector; for the last row in a table the cumulative value is
        /// replaced with 1.
        /// </summary>
        [SerializeField] private float _chance;
        public float Chance { get { return _chance; } }

        /// <summary>
        /// x is the minimum and y the maximum, both passed to Randomizer.GetRandom.
        /// </summary>
        [SerializeField] private Vector2Int _amountMinMax;
        public Vector2Int AmountMinMax { get { return _amountMinMax; } }               
    }
}
