/*
 * Defines task group identifiers and the parameter contracts. ITaskParams adds an ID, a signed
 * difficulty and a CreateTask factory to the basic name and description.
 */
using Sirenix.OdinInspector;
using Workplaces;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UIEventsTasks;
using ShipShooting;
using Pathfinding;
using static UnityEngine.Rendering.HighDefinition.ScalableSettingSchema;
using EldaTro;
using Interactables;

namespace Tasks
{
    public enum TaskGroupID
    {
        /// <summary>
        /// None is -1, so Main is 0 and Group6 is 5.
        /// </summary>
        None = -1,
        Main, Group2, Group3, Group4, Group5, Group6
    }

    public interface ITaskParams_Basic
    {
        public string TaskName { get; }
        public string TaskDescription { get; }
    }

    public interface ITaskParams : ITaskParams_Basic
    {
        public TaskID TaskID { get; }
        public ITask CreateTask(WorkplaceID workplaceID, List<ISubTask> subtasks);
        public sbyte TaskDifficult { get; }
    }
}
