/*
 * One Inspector entry of a resource collection: a technical name and interactable object type,
 * plus that resource's options, which start as a fresh instance.
 */
using System;
using Interactables;
using UnityEngine;

namespace ShipResources
{
    [Serializable]
    public class ResourceInCollection
    {
        [SerializeField] private string _nameTech;
        [SerializeField] private InteractableObjectID _interactableObjectType;
        [SerializeField] private ResourceOptions _resourceOptions = new ResourceOptions();

        public string NameTech => _nameTech;
        public InteractableObjectID InteractableObjectType => _interactableObjectType;
        public ResourceOptions ResourceOptions => _resourceOptions;
    }
}
