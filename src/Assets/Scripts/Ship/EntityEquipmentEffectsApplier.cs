/*
 * Turns equipped items into ship handling bonuses. Init reads the equipment, motor and sails from
 * the entity's refs and subscribes to every item slot, so that a change reruns the bonus
 * calculation for that slot's assignment. The subscriptions end with this component through AddTo.
 * The calculation rebuilds its totals from every item in the slot. It looks up each item in the
 * resource collection and adds the effect values declared for that assignment, then writes the
 * totals to the sails and motor and asks them to recompute. Entities whose refs are not ShipRefs
 * keep their subscriptions but receive no bonuses.
 */
using Ship;
using ShipResources;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Ship
{
    public class EntityEquipmentEffectsApplier : MonoBehaviour
    {
        private EntityRefs _entityRefs;

        private ShipMotor _shipMotor;
        private ShipSails _shipSails;
        private EntityEquipment _entityEquipment;
        private ResourcesCollectionSO _resourcesCollection;

        public void Init(EntityRefs entityRefs, ResourcesCollectionSO resourcesCollection)
        {
            _entityRefs = entityRefs;
            _resourcesCollection = resourcesCollection;

            // The motor and sails are fetched only for ships; other entities leave them null,
            // which is why OnItemAssignmentChanged returns early for them.
            if (entityRefs is ShipRefs)
            {
                _shipMotor = entityRefs.Get<ShipMotor>();
                _shipSails = entityRefs.Get<ShipSails>();
            }
            _entityEquipment = entityRefs.Get<EntityEquipment>();

            foreach (var dicElem in _entityEquipment.Equipment)
            {
                foreach (var itemAssignment in dicElem.Value)
                {
                    // The key is copied into a local so that each callback reports the slot it was
                    // subscribed to.
                    var ass = dicElem.Key;
                    itemAssignment.Subscribe(x =>
                    {
                        OnItemAssignmentChanged(ass);
                    }).AddTo(this);
                }
            }
        }

        private void OnItemAssignmentChanged(ItemAssignmentID itemAssignmentID)
        {
            if (!(_entityRefs is ShipRefs))
            {
                return;
            }

            // Riggers feed two totals: MaxShipSpeed effects go to the sails and TurnSpeed effects
            // go to the motor's riggers bonus. Both totals start at zero on every call and replace
            // the previous bonus, so removing an item lowers it. With two rigger items that each
            // grant 0.1 MaxShipSpeed, MaxSpeedBonusFromSails becomes 0.2.
            if (itemAssignmentID == ItemAssignmentID.Riggers)
            {
                float maxShipSpeedBonus = 0.0f;
                float turnSpeedBonus = 0.0f;
                for (int i = 0; i < _entityEquipment.Equipment[ItemAssignmentID.Riggers].Count; i++)
                {
                    // Finds the collection entry whose object type equals the item in slot i. If
                    // no entry matches, the error is logged and that item adds nothing.
                    ResourceInCollection resourceInCollection = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == _entityEquipment.Equipment[ItemAssignmentID.Riggers][i].Value);
                    if (resourceInCollection == null)
                    {
                        Debug.LogError($"No resource {_entityEquipment.Equipment[ItemAssignmentID.Riggers][i].Value} in collection");
                        continue;
                    }
                    for (int j = 0; j < resourceInCollection.ResourceOptions.ItemAssignments.Length; j++)
                    {
                        var itemAssignmentWrapper = resourceInCollection.ResourceOptions.ItemAssignments[j];
                        // Only effects listed under this same assignment count, so an item whose
                        // effects are declared for another slot contributes nothing here.
                        if (itemAssignmentWrapper.ItemAssignmentID == itemAssignmentID)
                        {
                            for (int k = 0; k < itemAssignmentWrapper.EquipmentEffects.Length; k++)
                            {
                                if (itemAssignmentWrapper.EquipmentEffects[k].EquipmentEffectID == EquipmentEffectID.MaxShipSpeed)
                                {
                                    maxShipSpeedBonus += itemAssignmentWrapper.EquipmentEffects[k].EffectValue;
                                }
                                if (itemAssignmentWrapper.EquipmentEffects[k].EquipmentEffectID == EquipmentEffectID.TurnSpeed)
                                {
                                    turnSpeedBonus += itemAssignmentWrapper.EquipmentEffects[k].EffectValue;
                                }
                            }
                        }
                    }
                }
                _shipSails.MaxSpeedBonusFromSails = maxShipSpeedBonus;
                _shipSails.UpdateMaxShipSpeed();

                _shipMotor.TurnSpeedBonus_Riggers = turnSpeedBonus;
                _shipMotor.UpdateTurnSpeed();
            }
            // Helm items affect only turn speed, which the motor keeps in a field separate from
            // the riggers bonus; UpdateTurnSpeed runs after either change so the motor recomputes
            // from both.
            if (itemAssignmentID == ItemAssignmentID.Helm)
            {
                float turnSpeedBonus = 0.0f;
                for (int i = 0; i < _entityEquipment.Equipment[itemAssignmentID].Count; i++)
                {
                    ResourceInCollection resourceInCollection = _resourcesCollection.Resources.Find(t => t.InteractableObjectType == _entityEquipment.Equipment[itemAssignmentID][i].Value);
                    if (resourceInCollection == null)
                    {
                        Debug.LogError($"No resource {_entityEquipment.Equipment[itemAssignmentID][i].Value} in collection");
                        continue;
                    }
                    for (int j = 0; j < resourceInCollection.ResourceOptions.ItemAssignments.Length; j++)
                    {
                        var itemAssignmentWrapper = resourceInCollection.ResourceOptions.ItemAssignments[j];
                        if (itemAssignmentWrapper.ItemAssignmentID == itemAssignmentID)
                        {
                            for (int k = 0; k < itemAssignmentWrapper.EquipmentEffects.Length; k++)
                            {
                                if (itemAssignmentWrapper.EquipmentEffects[k].EquipmentEffectID == EquipmentEffectID.TurnSpeed)
                                {
                                    turnSpeedBonus += itemAssignmentWrapper.EquipmentEffects[k].EffectValue;
                                }
                            }
                        }
                    }
                }

                _shipMotor.TurnSpeedBonus_Helm = turnSpeedBonus;
                _shipMotor.UpdateTurnSpeed();
            }
        }
    }
}
