/*
 * Serializable data that pairs a workplace group type with its editable list of task parameters,
 * plus a link record holding a workplace ID and a task ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Workplaces;

namespace Tasks
{
    [Serializable]
    public class WorkplaceGroupTasks
    {
        /// <summary>
        /// Hidden in the inspector, so the group type is fixed by the constructor and only the
        /// parameter list below is edited by hand.
        /// </summary>
        [SerializeField, HideInInspector] private WorkplaceGroupType _workplaceGroupType;

        public WorkplaceGroupType WorkplaceGroupType => _workplaceGroupType;

        [SerializeField] private List<WorkplaceGroupTaskParams> _workplaceGroupTaskParams = new List<WorkplaceGroupTaskParams>();
        public List<WorkplaceGroupTaskParams> WorkplaceGroupTaskParams => _workplaceGroupTaskParams;

        /// <summary>
        /// The parameter list starts empty and is filled in later, for example in the inspector.
        /// </summary>
        public WorkplaceGroupTasks(WorkplaceGroupType workplaceGroupType)
        {
            _workplaceGroupType = workplaceGroupType;
        }
    }

    [Serializable]
    public class WorkplaceGroupTasksLink
    {
        [SerializeField] private WorkplaceID _workplaceID;
        public WorkplaceID WorkplaceID => _workplaceID;


        [SerializeField] private TaskID _taskID;
        public TaskID TaskID => _taskID;
    }
}
