/*
 * Static groupings of item type IDs into raw food, cooked food, ammo and materials, with
 * predicates that test membership by a linear search over these small arrays. Water is a single ID
 * compared directly. An ID that belongs to no group makes every predicate return false.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Interactables
{
    using UnityEngine;
    using System.Linq;
    public static class ResourcesGroups
    {
        /// <summary>
        /// readonly fixes only the array reference; writing an element would change what the
        /// matching predicate returns everywhere.
        /// </summary>
        public static readonly InteractableObjectID[] RawFood = new[]
            {InteractableObjectID.Meat, InteractableObjectID.Fish, InteractableObjectID.SaltedFish, InteractableObjectID.Fruit};

        public static readonly InteractableObjectID[] CookedFood = new[]
            {InteractableObjectID.Biscuit, InteractableObjectID.FishSoup, InteractableObjectID.MeatSoup};

        public static readonly InteractableObjectID[] Ammo = new[] 
            {InteractableObjectID.RoundShot, InteractableObjectID.ChainShot, InteractableObjectID.GrapeShot};

        public static readonly InteractableObjectID[] Materials = new[]
            {InteractableObjectID.Plank, InteractableObjectID.Sailcloth, InteractableObjectID.IronIngot};

        public static bool IsRawFood(InteractableObjectID type)
        {
            return RawFood.Contains(type);
        }
        public static bool IsCookedFood(InteractableObjectID type)
        {
            return CookedFood.Contains(type);
        }
        public static bool IsWater(InteractableObjectID type)
        {
            return type == InteractableObjectID.Water;
        }
        public static bool IsAmmo(InteractableObjectID type)
        {
            return Ammo.Contains(type);
        }
        public static bool IsMaterial(InteractableObjectID type)
        {
            return Materials.Contains(type);
        }
    }
}
