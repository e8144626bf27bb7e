/*
 * Scene component holding two task parameter assets set in the inspector. After Init, it also
 * holds the ship's worker registry and task manager, both looked up from the ship refs.
 */
using System;
using System.Collections.Generic;
using Interactables;
using Ship;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Tasks
{
    public class TasksForLoafersCreator : MonoBehaviour
    {
        [SerializeField] private TaskParams removeCorpseTaskParamsOld;
        [SerializeField] private TaskParams _taskMoveFoodToRestRoom;

        private EntityRefs _shipRefs;
        private TaskManager _taskManager;
        private Sailors.WorkersRegistry _workersRegistry;
        private List<ITask_Basic> _taskWhereWorkerNeeded = new List<ITask_Basic>();

        /// <summary>
        /// Must run before the worker registry or task manager is used, because until then both
        /// fields are null.
        /// </summary>
        public void Init(EntityRefs shipRefs)
        {
            _shipRefs = shipRefs;

            _workersRegistry = shipRefs.Get<Sailors.WorkersRegistry>();
            _taskManager = shipRefs.Get<TaskManager>();
        }

        private void OnDestroy()
        {
        }

        private void TryAssignNewFreeWorker()
        {
        }

    }
}
