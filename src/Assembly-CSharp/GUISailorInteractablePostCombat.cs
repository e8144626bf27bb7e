/*
 * Sailor slot with no workplace: Init passes null as the workplace, and every click goes to the
 * callback, even when a worker is assigned.
 */
using System;
using Tasks;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Workplaces
{
    public class GUISailorInteractablePostCombat : GUISailorInteractable
    {
        public void Init(TaskWorker worker, Action<GUISailorInteractable> onClick, GUISailorInteractableParams guiWorkerEntryParams)
        {
            Init(null, worker, onClick, guiWorkerEntryParams);
        }

        public override void AssignWorkerClick()
        {
            _onClick?.Invoke(this);
        }
    }
}
