/*
 * Scene-level list of interactable objects that the objects fill and empty themselves on Init and
 * destroy, and that task code queries for a usable object with a free point for a sub-task. Each
 * lookup drops broken objects and objects without a free matching point. It then picks one of the
 * remaining matches uniformly at random, and returns null when nothing is left. IdleBoard requests
 * search a separate list of registered objects that have data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Interactables
{
    public class InteractableObjectsRegistry : MonoBehaviour
    {
        #region Props

        public int InteractablesCount => _interactables.Count;

        #endregion

        /// <summary>
        /// Kept in registration order; GetInteractable indexes it directly, and a removal shifts
        /// every later index down by one.
        /// </summary>
        List<IInteractable> _interactables = new List<IInteractable>();

        /// <summary>
        /// Searched only for IdleBoard requests.
        /// </summary>
        List<IInteractable> _idlePoints = new List<IInteractable>();

        public IInteractable GetInteractable(int id) => _interactables[id];

        public void AddInteractableObject(IInteractable interactable)
        {
            _interactables.Add(interactable);

            if (interactable.InteractableObjectData != null)
            {
                var subTaskID = interactable.InteractableObjectData.SubTasks.FirstOrDefault(t =>
                    t == Tasks.SubTasks.SubTaskID.IdleBoard || t == Tasks.SubTasks.SubTaskID.IdleStand ||
                    t == Tasks.SubTasks.SubTaskID.IdleWall || t == Tasks.SubTasks.SubTaskID.IdleFloorWall ||
                    t == Tasks.SubTasks.SubTaskID.IdleSitTable);

                // Every object with a non-null data asset is added here, whatever sub-tasks it
                // lists; the free-point check in GetIdlePoint filters them per request.
                _idlePoints.Add(interactable);
            }
        }

        public void RemoveInteractableObject(IInteractable interactable)
        {
            // Removing an object that is not in the list logs an error and leaves both lists
            // unchanged.
            if (!_interactables.Contains(interactable))
            {
                Debug.LogError($"Trying to remove {interactable}, but its not in list");
                return;
            }

            _interactables.Remove(interactable);

            if (_idlePoints.Contains(interactable))
            {
                _idlePoints.Remove(interactable);
            }
        }

        /// <summary>
        /// Search for free object of that type, and return it
        /// </summary>
        /// <param name="interactableObjectType"></param>
        /// <returns></returns>
        public IInteractable GetInteractableObjectByType(InteractableObjectID interactableObjectType, Tasks.SubTasks.SubTaskID subTaskID)
        {
            var interactables = _interactables.Where(t => t.InteractableObjectType == interactableObjectType && t.HasFreeInteractionPointWithActionType(subTaskID) && IsObjectCanBeUsed(t)).ToArray();

            if (interactables.Length == 0)
                return null;

            // Random.Range with int bounds excludes the upper bound, so three matches give an
            // index of 0, 1 or 2.
            return interactables[Random.Range(0, interactables.Length)];
        }

        /// <summary>
        /// Get ANY free object with that action
        /// </summary>
        /// <param name="subTaskID"></param>
        /// <returns></returns>
        public IInteractable GetInteractableObjectByActionType(Tasks.SubTasks.SubTaskID subTaskID)
        {
            // Only IdleBoard goes through the idle list; every other ID, including the other idle
            // IDs, searches all objects.
            if (subTaskID == Tasks.SubTasks.SubTaskID.IdleBoard)
            {
                return GetIdlePoint(subTaskID);
            }
            else
            {
                var interactables = _interactables.Where(t => t.HasFreeInteractionPointWithActionType(subTaskID) && IsObjectCanBeUsed(t)).ToList();

                if (interactables == null || interactables.Count == 0)
                    return null;

                return interactables[Random.Range(0, interactables.Count)];
            }
        }
        
        /// <summary>
        /// Get ANY free object with that action
        /// </summary>
        /// <param name="subTaskID"></param>
        /// <returns></returns>
        IInteractable GetIdlePoint(Tasks.SubTasks.SubTaskID subTaskID)
        {
            var idlePoints = _idlePoints.Where(t => t.HasFreeInteractionPointWithActionType(subTaskID) && IsObjectCanBeUsed(t)).ToList();

            if (idlePoints == null || idlePoints.Count == 0)
                return null;

            return idlePoints[Random.Range(0, idlePoints.Count)];
        }

        /// <summary>
        /// Broken is the only state that excludes an object, the same rule as
        /// InteractableObject.CanBeUsed.
        /// </summary>
        bool IsObjectCanBeUsed(IInteractable interactable)
        {
            return interactable.CurrentState != InteractableObjectStateType.Broken;
        }
    }
}
