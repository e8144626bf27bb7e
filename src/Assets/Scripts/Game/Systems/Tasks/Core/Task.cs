/*
 * Defines the task contracts. ITask_Basic holds what tasks and subtasks share: setup with a root
 * Transform and a PathfindingManager, a per-frame DoTask with a delta time, and reactive Progress
 * and NeedWorker values. It also covers adding and removing workers, reset and cancel. ITask adds
 * its parameters, its subtask and worker lists, and callbacks for start, for each finished subtask
 * and for the final result. ISubTask adds a single worker, a progress weight and handling of an
 * interactable object.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using Workplaces;
using Sirenix.OdinInspector;
using Stats;
using UnityEngine;
using ShipResources;
using ShipShooting;
using Tasks.SubTasks;
using UIEventsTasks;
using Cyvinex.Utils;
using Interactables;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;
using static XNode.Node;
using static UnityEngine.Rendering.HighDefinition.ScalableSettingSchema;
using EldaTro;

namespace Tasks
{
    /// <summary>
    /// As a [Flags] enum, the values combine bitwise. All is ~0, with every bit set, so it matches
    /// any flag, including ones added later.
    /// </summary>
    [Flags]
    public enum DebugTaskTypes
    {
        None = 0,
        SingleWorkerTasks = 1 << 0,
        MultiWorkersTask = 1 << 1,
        All = ~0
    }

    public interface ITask_Basic
    {
        public void Init(Transform root, PathfindingManager pathfindingManager);
        public WorkplaceID WorkplaceID { get; }
        public ITaskParams_Basic TaskParamsBasic { get; }
        public TaskType TaskType { get; set; }
        public TaskResultID TaskResultID { get; }
        public bool IsPossible();
        public bool IsStarted { get; }
        public bool IsCompleted { get; }
        public ReactiveProperty<bool> NeedWorker { get; }
        public bool AtleastOneGroupHaveWorker { get; }
        public bool AtleastOneGroupNeedWorker { get; }
        public ReactiveProperty<float> Progress { get; }
        public void DoTask(float deltaTime);
        /// <summary>
        /// releaseWorkers is optional and is false when omitted, while releaseInteractableObject
        /// must always be passed.
        /// </summary>
        public void Reset(bool releaseInteractableObject, bool releaseWorkers = false);
        public void SetTaskResultID(TaskResultID taskResultID);
        public void Cancel();
        bool AssignWorker(TaskWorker worker);
        bool RemoveWorker(TaskWorker worker);
    }

    public interface ISubTask : ITask_Basic
    {
        TaskWorker TaskWorker { get; }

        /// <summary>
        /// 0...1. For calculation a total progress of a task
        /// </summary>
        float ProgressWeight { get; }

        bool NeedInteractableObject { get; }
        void AssignInteractableObject(IInteractable interactable);
        void ReleaseInteractableObject();
        void Skip();

        void SubTaskFinalize();
    }

    public interface ITask : ITask_Basic
    {
        TaskParams TaskParams { get; }
        List<ISubTask> SubTasks { get; }
        List<TaskWorker> Workers { get; }
        Action<ITask> OnTaskStartedCallback { get; set; }
        Action<ITask, ISubTask> OnSubtaskFinishedCallback { get; set; }
        Action<ITask, TaskResultID> OnTaskFinishedCallback { get; set; }
        bool WasExecutedInFrame { get; set; }

        void ReleaseAllInteractableObjects();
    }
}
