/*
 * Component on each sailor that holds the sailor's current task, workplace and pathfinding, and
 * runs the current task when TasksExecutor steps it. Init wires in the sailor and, for living
 * sailors only, the pathfinding unit and a WorkerTaskManager; the manager picks tasks and hands
 * them back through SetTask. DoCurrentTask either advances the task or reports it to the manager
 * as impossible. The remaining members move the body, align it to animation, toggle visibility and
 * colliders, and build display text about the current action and workplace.
 */
using Interactables;
using EldaTro;
using Sailors;
using Skills;
using Tasks.SubTasks;
using UniRx;
using UnityEngine;
using Workplaces;

namespace Tasks
{
    [RequireComponent(typeof(Sailor))]
    public class TaskWorker : MonoBehaviourCached
    {
        private Sailor _sailor;
        private PathfindingUnit _pathfindingUnit;

        private ITask _currentTask;
        private ITask _nextTask;

        public Sailor Sailor => _sailor;

        /// <summary>
        /// DONT USE THIS
        /// </summary>
        public PathfindingUnit PathfindingUnit => _pathfindingUnit;

        public WorkerTaskManager WorkerTaskManager { get; private set; }

        public ITask CurrentTask => _currentTask;
        /// <summary>
        /// Set from outside; CurrentAction reads it to describe what the worker is doing.
        /// </summary>
        public ISubTask CurrentSubTask { get; set; }

        /// <summary>
        /// Reactive, so subscribers are notified on each change; null means no workplace.
        /// </summary>
        public ReactiveProperty<Workplace> CurrentWorkplace { get; private set; } = new ReactiveProperty<Workplace>();
        /// <summary>
        /// Keeps the last non-null workplace, so it survives SetWorkplace(null).
        /// </summary>
        public Workplace LastWorkplace { get; private set; }

        public static int OfficerSkillMultiplier { get; private set; } = 3;

        /// <summary>
        /// Also updates the tooltip: it shows the workplace's single-sailor name, or "Reserve" when
        /// cleared, and the tooltip data is then flagged as changed.
        /// </summary>
        public void SetWorkplace(Workplace workplace)
        {
            CurrentWorkplace.Value = workplace;

            if (workplace)
            {
                LastWorkplace = workplace;
            }

            _sailor.Tooltip.TooltipData.SetWorkplace(CurrentWorkplace.Value ? Sailor.TaskWorker.CurrentWorkplace.Value.WorkplaceParams.NameForSingleSailor : "Reserve");
            _sailor.Tooltip.TooltipData.SetWasChanged(true);
        }

        /// <summary>
        /// A dead sailor gets only the sailor reference. Pathfinding and WorkerTaskManager stay
        /// unset, so MoveTo and the task methods are for living sailors only.
        /// </summary>
        public void Init(Ship.EntityRefs shipRefs, Sailor sailor, bool isAlive)
        {
            _sailor = sailor;

            if (!isAlive)
            {
                return;
            }

            _pathfindingUnit = GetComponent<PathfindingUnit>();

            WorkerTaskManager = GetComponent<WorkerTaskManager>();
            WorkerTaskManager.Init(this, shipRefs);
        }

        /// <summary>
        /// Moves the worker to the animation root bone's X and Z while keeping its own height. It
        /// then faces the bone's forward projected onto the plane of the ship's rotatable root,
        /// with that root's up as up.
        /// </summary>
        public void SyncRootWithAnim()
        {
            transform.position = new Vector3(_sailor.SailorModelRef.RootXBone.position.x, transform.position.y, _sailor.SailorModelRef.RootXBone.position.z);
            transform.rotation =  Quaternion.LookRotation(Vector3.ProjectOnPlane(_sailor.SailorModelRef.RootXBone.forward, _sailor.PathfindingUnit.CurrentGrid.ShipRefs.XZRotatableRoot.up), _sailor.PathfindingUnit.CurrentGrid.ShipRefs.XZRotatableRoot.up);
        }

        public void SetTask(ITask task) => _currentTask = task;

        /// <summary>
        /// Needs a task set. When IsPossible fails, the manager is told instead; for an idle task
        /// it swaps in another default task.
        /// </summary>
        public void DoCurrentTask(float deltaTime)
        {
            if (_currentTask.IsPossible())
            {
                _currentTask.DoTask(deltaTime);

                return;
            }

            WorkerTaskManager.CantDoTask(_currentTask);
        }

        public Vector3 WorkerPosition => cachedTransform.position;

        public void MoveTo(Vector3 destinationWorld, Vector3 direction, GridID gridID = GridID.None)
        {
            _pathfindingUnit.SetPath(destinationWorld, direction, gridID);
        }

        /// <summary>
        /// Returns "Idle" with no subtask and "Moving" when the subtask has no params. Otherwise it
        /// returns the task name, or an empty string if that name is null.
        /// </summary>
        public string CurrentAction()
        {
            if (CurrentSubTask == null)
            {
                return "Idle";
            }

            if (CurrentSubTask.TaskParamsBasic == null)
            {
                return "Moving";
            }

            return CurrentSubTask.TaskParamsBasic.TaskName ?? "";
        }

        /// <summary>
        /// Hides or shows the model and enables or disables every collider in this object and its
        /// children. By default GetComponentsInChildren skips inactive children.
        /// </summary>
        public void ToggleVisibility(bool v) 
        {
            _sailor.SailorModelRef.ToggleVisibility(v);

            var allCollidersInChildren = GetComponentsInChildren<Collider>();

            foreach (Collider collider in allCollidersInChildren)
            {
                collider.enabled = v;
            }
        }

        /// <summary>
        /// Returns the sailor's name plus " = &lt;workplace name&gt; (&lt;attribute&gt;:
        /// &lt;value&gt;)" while at a workplace, and an empty string with no sailor. When the
        /// attribute has no name, the bracketed part is empty and a trailing space remains.
        /// </summary>
        public string GetWorkplaceWithStat()
        {
            if (!_sailor)
            {
                return string.Empty;
            }

            string postfix = string.Empty;

            if (CurrentWorkplace.Value)
            {
                byte attributeValue = _sailor.SailorAttributes.GetAtrribute(CurrentWorkplace.Value.SailorAttributeID);
                string attributeName = SailorAttributes.GetName(CurrentWorkplace.Value.SailorAttributeID);
                string attributeValuePrint = attributeName == string.Empty ? "" : $"({attributeName}: {attributeValue})";

                string statMod = attributeValuePrint;
                postfix = " = " + CurrentWorkplace.Value.WorkplaceParams.NameForSingleSailor + " " + statMod;
            }

            return _sailor.Name + postfix;
        }
    }
}
