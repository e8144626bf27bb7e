/*
 * Editor-created asset that gives an interactable its type ID and the sub-task IDs from which its
 * interaction points are built.
 */
using System;
using Tasks.SubTasks;
using UnityEngine;

namespace Interactables
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Interactables/Create Object")]
    public class InteractableObjectData : ScriptableObject
    {
        [SerializeField] protected InteractableObjectID _interactableObjectType;
        public InteractableObjectID InteractableObjectType => _interactableObjectType;

        [SerializeField] protected SubTaskID[] _subTasks;
        public SubTaskID[] SubTasks => _subTasks;
    }
}
