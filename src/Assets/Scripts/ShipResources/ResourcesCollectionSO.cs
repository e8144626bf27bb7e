/*
 * Asset holding the list of resource definitions, each pairing an InteractableObjectID with its
 * options and a technical name, which other code reads through Resources to look up an entry by
 * ID. The private sort and insert helpers reorder or extend that list in place.
 */
using System;
using System.Collections.Generic;
using Interactables;
using UnityEngine;

namespace ShipResources
{
    [CreateAssetMenu(menuName = "SO/ResourcesCollection")]
    public class ResourcesCollectionSO : ScriptableObject
    {
        [SerializeField,Space(20)] private List<ResourceInCollection> _resources = new List<ResourceInCollection>();

        public List<ResourceInCollection> Resources => _resources;
        /// <summary>
        /// Debug
        /// </summary>
        public InteractableObjectID ItemStringToID(string s)
        {
            // The literal "none" or an empty string returns None before parsing, since Enum.Parse
            // would throw on an empty value.
            if (s == "none" || s == string.Empty || s == "")
                return InteractableObjectID.None;
            var itemID = (InteractableObjectID) Enum.Parse(typeof(InteractableObjectID), s);

            // A name that parses but has no entry in the list is logged and mapped to None, so the
            // result is either None or an ID present in the collection.
            var f = _resources.Find(t => t.InteractableObjectType == itemID);
            if (f == null)
            {
                Debug.LogError("Undefined item string " + s);
                return InteractableObjectID.None;
            }

            return f.InteractableObjectType;
        }

        

        /// <summary>
        /// Debug
        /// </summary>
        private void SortByName()
        {
            // Orders entries by NameTech using case-insensitive ordinal comparison; SortByEnum
            // below orders them by the ID's numeric value instead.
            _resources.Sort((resourceInCollection, resourceInCollectionOther) =>
                resourceInCollectionOther == null
                    ? 1
                    : string.Compare(resourceInCollection.NameTech, resourceInCollectionOther.NameTech,
                        StringComparison.OrdinalIgnoreCase));
        }
        /// <summary>
        /// Debug
        /// </summary>
        private void SortByEnum()
        {
            _resources.Sort((resourceInCollection, resourceInCollectionOther) =>
                resourceInCollectionOther == null
                    ? 1
                    : resourceInCollection.InteractableObjectType.CompareTo(resourceInCollectionOther
                        .InteractableObjectType));
        }

        private void Add()
        {
            _resources.Insert(0, new ResourceInCollection());
        }
    }
}
