/*
 * A serializable pair of a resource object ID and an amount; EntityPreset reads a list of them as
 * the ship's starting resources.
 */
using Interactables;
using UnityEngine;

namespace GameSetup
{
    [System.Serializable]
    public class ResourceInSet
    {
        [SerializeField]
        private InteractableObjectID _resourceID;
        [SerializeField]
        private int _amount;

        public InteractableObjectID ResourceID => _resourceID;
        public int Amount => _amount;
    }
}
