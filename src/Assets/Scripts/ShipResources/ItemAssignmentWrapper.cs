/*
 * Inspector-editable pairing of an item assignment ID with a list of equipment effects, read back
 * through getters.
 */
using System;
using Ship;
using UnityEngine;

namespace ShipResources
{
    [Serializable]
    public class ItemAssignmentWrapper
    {
        [SerializeField] private ItemAssignmentID _itemAssignmentID;
        [SerializeField] private EquipmentEffect[] _equipmentEffects = new EquipmentEffect[0];

        public ItemAssignmentID ItemAssignmentID => _itemAssignmentID;
        public EquipmentEffect[] EquipmentEffects => _equipmentEffects;
    }
}
