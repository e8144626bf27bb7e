/*
 * A serializable pairing, set in the Inspector, of a workplace ID with the sailor entries that
 * show the workers assigned to that workplace.
 */
using System;
using UnityEngine;
using Workplaces;

namespace Crew.View
{
    [Serializable]
    public class GUIAssignGroupWorkplaceWorkers
    {
        [SerializeField] private WorkplaceID _workplaceID;
        [SerializeField] private GUISailorInteractable[] _workersEntries;

        public WorkplaceID WorkplaceID => _workplaceID;
        public GUISailorInteractable[] WorkersEntries => _workersEntries;
    }
}
