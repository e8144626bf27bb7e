/*
 * Builds a per-slot equipment table from saved ship data, wrapping every stored item ID in a
 * ReactiveProperty so changes can be observed.
 */
using System.Collections.Generic;
using Interactables;
using ShipResources;
using UniRx;
using UnityEngine;

namespace Ship
{
    public class EntityEquipment : MonoBehaviour
    {
        public Dictionary<ItemAssignmentID, List<ReactiveProperty<InteractableObjectID>>> Equipment { get; private set; } = new Dictionary<ItemAssignmentID, List<ReactiveProperty<InteractableObjectID>>>();
        
        public void Init(SaveSystem.ShipData shipData)
        {
            for (byte i = 0; i < shipData.ShipEquipmentItemsIDs.Value.Length; i++)
            {
                // Outer array index i becomes the slot key, so the save data's slot order must
                // match the enum's numeric values.
                ItemAssignmentID enumElement = (ItemAssignmentID)i;
                
                // Dictionary.Add throws on an existing key, so Init may run only once per
                // instance.
                Equipment.Add(enumElement, new List<ReactiveProperty<InteractableObjectID>>());

                for (int j = 0; j < shipData.ShipEquipmentItemsIDs.Value[i].Count; j++)
                {
                    Equipment[enumElement].Add(new ReactiveProperty<InteractableObjectID>((InteractableObjectID)shipData.ShipEquipmentItemsIDs.Value[i][j]));
                }
            }
        }
    }
}
