/*
 * Contract for objects that task workers use: each exposes its transform, grid, data, type and
 * state. HasFreeInteractionPointWithActionType reports whether a point for a subtask is free, and
 * OccupyInteractablePoint claims one for a worker.
 */
using EldaTro;
using Tasks;
using Tasks.SubTasks;
using UnityEngine;

namespace Interactables
{
    public interface IInteractable
    {
        Transform Transform { get; }
        GridID GridID { get; }
        InteractableObjectData InteractableObjectData { get; }
        InteractableObjectID InteractableObjectType { get; }
        InteractableObjectStateType CurrentState { get; }

        bool HasFreeInteractionPointWithActionType(SubTaskID subTaskID);
        InteractablePoint OccupyInteractablePoint(SubTaskID subTaskID, TaskWorker worker);
        Vector3 GetInteractorDirectionRelativeToRoot(InteractablePoint point);
    }
}
