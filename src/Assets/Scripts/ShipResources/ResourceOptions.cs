/*
 * Inspector-set data for one resource, grouped as general facts, food gains, crafting recipe and
 * equipment assignments, and exposed through read-only getters. The list and array getters hand
 * out the stored instances, so a caller's change to them changes this data.
 * ContainsItemAssignmentID is the only logic: a linear search of the assignments.
 */
using System;
using System.Collections.Generic;
using GameResources;
using UnityEngine;

namespace ShipResources
{
    [Serializable]
    public class ResourceOptions
    {
        [SerializeField] private string _name;
        [SerializeField, TextArea] private string _description;
        [SerializeField] private Sprite _sprite;
        /// <summary>
        /// Starts empty rather than null, as do the craft list and the assignment array.
        /// </summary>
        [SerializeField] private List<ResourceTags> _tags = new List<ResourceTags>();
        [SerializeField] private int _weight;
        [SerializeField] private int _price;
        [SerializeField] private bool _isDefault;
        [SerializeField] private bool _isSalvageable;
        [SerializeField] private bool _isAbordagable;
        [SerializeField] private bool _canTakeInExpedition;

        [Header("Food")]
        [SerializeField] private int _energyGain;
        [SerializeField] private int _hpGain;
        [SerializeField] private int _moraleGain;

        [Header("Craft")]
        [SerializeField] private List<ResourceToUse> _resourcesForCraft = new List<ResourceToUse>();
        [SerializeField] private int _craftAmount = 1;
        [SerializeField] private int _craftDuration;

        [Header("Equipment")]
        [SerializeField] private ItemAssignmentWrapper[] _itemAssignments = new ItemAssignmentWrapper[0];

        public string Name => _name;
        public string Description => _description;
        public Sprite Sprite => _sprite;
        public List<ResourceTags> Tags => _tags;
        public int Weight => _weight;
        public int Price => _price;
        public bool IsDefault => _isDefault;
        public bool IsSalvageable => _isSalvageable;
        public bool IsAbordagable => _isAbordagable;
        public bool CanTakeInExpedition => _canTakeInExpedition;
        public int EnergyGain => _energyGain;
        public int HpGain => _hpGain;
        public int MoraleGain => _moraleGain;
        public List<ResourceToUse> ResourcesForCraft => _resourcesForCraft;
        public int CraftAmount => _craftAmount;
        public int CraftDuration => _craftDuration;
        public ItemAssignmentWrapper[] ItemAssignments => _itemAssignments;

        /// <summary>
        /// Returns on the first matching entry, and an empty array gives false. E.g. for entries
        /// with IDs A and B, asking for B returns true at the second.
        /// </summary>
        public bool ContainsItemAssignmentID(ItemAssignmentID itemAssignmentID)
        {
            for (int i = 0; i < _itemAssignments.Length; i++)
            {
                if (_itemAssignments[i].ItemAssignmentID == itemAssignmentID)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
