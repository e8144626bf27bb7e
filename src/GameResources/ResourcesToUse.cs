/*
 * A serializable pair of a resource ID and a whole-number amount, set in the inspector and exposed
 * read-only.
 */
using Interactables;
using System;
using UnityEngine;

namespace GameResources
{
    [Serializable]
    public class ResourceToUse
    {
        [SerializeField] private InteractableObjectID _resourceID;
        [SerializeField] private int _amount;

        public InteractableObjectID ResourceID => _resourceID;
        public int Amount => _amount;
    }
}
