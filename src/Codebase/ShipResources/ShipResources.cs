/*
 * Keeps the ship's cargo store: an amount per resource, money, a capacity and derived totals, all
 * exposed as reactive values that other code can subscribe to. Init must run first. It reads the
 * resource definitions from a Resourcer found in the scene, registers each eligible enum id
 * through InitResource, then sets the capacity. AddResource and TakeResource are the only methods
 * here that change stored amounts. Each one updates the Resource object, mirrors its amount into
 * AllResourcesAmount (and into FoodResourcesAmount for edible items), then recomputes weight,
 * occupied space and total food.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Tasks;
using UnityEngine;
using UniRx;
using System;
using DG.Tweening;
using GameResources;
using Workplaces;
using Stats;

namespace ShipResources
{
    public class ShipResourcesHolder : MonoBehaviour
    {
        public ResourcesCollectionSO ResourcesCollection { get; private set; }
        public static int ResourcesWeightDivider { get; protected set; } = 100;
        /// <summary>
        /// Weight normalisation divides by this value, and occupied space is clamped to it.
        /// </summary>
        public ReactiveProperty<int> Capacity { get; private set; } = new ReactiveProperty<int>();
        
        /// <summary>
        /// The Resource objects hold the actual amounts; the amount dictionaries below only mirror
        /// them after each add or take.
        /// </summary>
        public ReactiveDictionary<Interactables.InteractableObjectID, Resource> AvailableResources { get; private set; } =
            new ReactiveDictionary<Interactables.InteractableObjectID, Resource>();

        public ReactiveDictionary<Interactables.InteractableObjectID, ReactiveProperty<int>> AllResourcesAmount { get; private set; } =
            new ReactiveDictionary<Interactables.InteractableObjectID, ReactiveProperty<int>>();
        
        /// <summary>
        /// Holds only ids whose options carry the Edible tag. Presence of a key here is how add and
        /// take decide whether to refresh TotalFoodAmount.
        /// </summary>
        public ReactiveDictionary<Interactables.InteractableObjectID, ReactiveProperty<int>> FoodResourcesAmount { get; private set; } =
            new ReactiveDictionary<Interactables.InteractableObjectID, ReactiveProperty<int>>();
        
        public List<Interactables.InteractableObjectID> ResourcesAvailableInExpeditions { get; protected set; } =
            new List<Interactables.InteractableObjectID>();
        
        public ReactiveProperty<int> Money { get; private set; } = new ReactiveProperty<int>();
        /// <summary>
        /// Counts item units, not weight, and is clamped to the range 0 to Capacity.
        /// </summary>
        public ReactiveProperty<int> OccupiedSpace { get; private set; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> TotalFoodAmount { get; private set; } = new ReactiveProperty<int>();        
        public float ResourcesWeight { get; private set; }
        /// <summary>
        /// ResourcesWeight divided by Capacity, e.g. a weight of 30 with capacity 60 gives 0.5.
        /// </summary>
        public float NormalizedTotalWeight { get; private set; }

        private Kitchen _kitchen;


        public virtual void Init(int capacity, Workplaces.Kitchen kitchen)
        {
            _kitchen = kitchen;
            // Must be set before the loops, because InitResource looks up every id in this
            // collection.
            ResourcesCollection = FindObjectOfType<Resourcer>().ResourcesCollection;

            //Hardcode!
            for (var i = Interactables.InteractableObjectID.Axe; (int) i < 2999; i++)
            {
                // Each loop walks consecutive enum values from a named start up to a fixed bound;
                // gaps in the enum are dropped by the IsDefined check in InitResource.
                InitResource(i);
            }

            for (var i = Interactables.InteractableObjectID.IronIngot; (int) i < 4499; i++)
            {
                InitResource(i);
            }
            
            for (var i = Interactables.InteractableObjectID.VACANT2; (int) i < 3999; i++)
            {
                InitResource(i);
            }

            for (var i = Interactables.InteractableObjectID.MeatSoup; (int) i < 4999; i++)
            {
                InitResource(i);
            }
            
            for (var i = Interactables.InteractableObjectID.ASSIGNABLEITEMS; (int) i < 12000; i++)
            {
                InitResource(i);
            }

            Capacity.Value = capacity;
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Dictionary Add throws on an existing key, so each id can be registered only once per
        /// holder.
        /// </summary>
        protected void InitResource(Interactables.InteractableObjectID resourceType)
        {
            // Skips marker names. A name made only of capital letters, such as ASSIGNABLEITEMS, is
            // skipped, but VACANT2 passes the all-uppercase test because '2' is not uppercase,
            // hence the separate VACANT check.
            if (!Enum.IsDefined(typeof(Interactables.InteractableObjectID), resourceType) 
                || resourceType.ToString().All(char.IsUpper) 
                || resourceType.ToString().Contains("VACANT") 
                || resourceType.ToString().Contains("OBSOLETE"))
                return;

            var resourceInSO = ResourcesCollection.Resources.FirstOrDefault(t => t.InteractableObjectType == resourceType);
            // Ids with no entry in the collection are logged and left unregistered, so AddResource
            // later rejects them with an error.
            if (resourceInSO == null)
            {
                Debug.Log($"No resource for {resourceType} in collection");
                return;
            }
                
            var resourceOptions = resourceInSO.ResourceOptions;
            var resource = new Resource(resourceOptions, resourceType, 0);

            AvailableResources.Add(resourceType, resource);            
            AllResourcesAmount.Add(resourceType, new ReactiveProperty<int>(0));
            
            if (resourceOptions.Tags.Contains(ResourceTags.Edible))
            {
                FoodResourcesAmount.Add(resourceType, new ReactiveProperty<int>(0));
            }

            if (resourceOptions.CanTakeInExpedition)
            {
                ResourcesAvailableInExpeditions.Add(resourceType);
            }
        }
        
        /// <summary>
        /// A zero amount returns early, before the cook bonus or any recalculation.
        /// </summary>
        public virtual void AddResource(Interactables.InteractableObjectID resourceType, int amountToAdd)
        {
            if (amountToAdd == 0)
                return;
            
            if (!AvailableResources.ContainsKey(resourceType))
            {
                Debug.LogError($"{resourceType} not found in available resources!");
                return;
            }
            
            
            //Cook skill
            if (AvailableResources[resourceType].ResourceOptions.Tags.Contains(ResourceTags.Edible))
            {
                if (_kitchen)
                {
                    // The bonus is read only from the first worker slot of the kitchen.
                    if (_kitchen.WorkersAssigned[0].Value)
                    {
                        if (_kitchen.WorkersAssigned[0].Value.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID ==
                            SailorSpecializationID.Cook
                            && _kitchen.WorkersAssigned[0].Value.Sailor.SailorAttributes.GetAtrribute(SailorAttributeID.Perception) >= 4)
                        {
                            // Adds 20% rounded down: adding 10 becomes 12, while adding 3 stays 3
                            // because the floor of 0.6 is 0.
                            amountToAdd += Mathf.FloorToInt(0.2f * amountToAdd);
                        }
                    }
                }
            }

            AvailableResources[resourceType].Add(amountToAdd);
            // The mirror copies the Resource's own total after the add, not the added amount.
            AllResourcesAmount[resourceType].Value = AvailableResources[resourceType].Amount.Value;
            
            //Recalc weight
            ResourcesWeight += amountToAdd * AvailableResources[resourceType].ResourceOptions.Weight;
            NormalizedTotalWeight = ResourcesWeight / Capacity.Value;
            // OccupiedSpace is clamped to Capacity, but the stored amount is not. With capacity
            // 50, occupied 45, adding 10 stores all 10 and shows 50 occupied.
            OccupiedSpace.Value = Mathf.Min(Capacity.Value, OccupiedSpace.Value + amountToAdd);
            

            if (FoodResourcesAmount.ContainsKey(resourceType))//Add food amount
            {
                FoodResourcesAmount[resourceType].Value = AvailableResources[resourceType].Amount.Value;

                RecalcTotalFoodAmount();
            }
        }

        /// <summary>
        /// Returns the amount actually removed. It is 0 for an unknown or empty resource, and
        /// capped at the stored amount: with 5 stored, asking for 8 removes and returns 5.
        /// </summary>
        public int TakeResource(Interactables.InteractableObjectID resourceType, int amountToTake)
        {
            if (!AvailableResources.TryGetValue(resourceType, out var resource))
            {
                Debug.Log($"There is no {resourceType} in storage");
                return 0;
            }
            if (resource.Amount.Value == 0)
            {
                return 0;
            }

            if (amountToTake >= resource.Amount.Value)
            {
                amountToTake = resource.Amount.Value;
                Debug.Log($"Took all {resourceType} from storage");
            }

            AvailableResources[resourceType].Remove(amountToTake);
            AllResourcesAmount[resourceType].Value = AvailableResources[resourceType].Amount.Value;
            
            //Recalc weight
            ResourcesWeight -= amountToTake * resource.ResourceOptions.Weight;
            NormalizedTotalWeight = ResourcesWeight / Capacity.Value;
            // Space is reduced by the units taken and floored at 0, mirroring the clamp in
            // AddResource.
            OccupiedSpace.Value = Mathf.Max(0, OccupiedSpace.Value - amountToTake);

            if (FoodResourcesAmount.ContainsKey(resourceType))
            {
                FoodResourcesAmount[resourceType].Value = AvailableResources[resourceType].Amount.Value;
                RecalcTotalFoodAmount();
            }

            return amountToTake;
        }

        private void RecalcTotalFoodAmount()
        {
            var foodAmount = 0;
            // Sums every edible mirror from scratch rather than adjusting by the change.
            foreach (var f in FoodResourcesAmount)
            {
                foodAmount += f.Value.Value;
            }        
            TotalFoodAmount.Value = foodAmount;
        }

        /// <summary>
        /// Unknown ids read as 0 instead of throwing, and HasResource relies on this.
        /// </summary>
        public int GetAmountOfResource(Interactables.InteractableObjectID resourceID)
        {
            return AvailableResources.ContainsKey(resourceID) ? AvailableResources[resourceID].Amount.Value : 0;
        }
        
        public bool HasResource(Interactables.InteractableObjectID resourceID)
        {
            return GetAmountOfResource(resourceID) > 0;
        }
    }
}
