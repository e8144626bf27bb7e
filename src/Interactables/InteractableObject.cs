/*
 * Abstract scene component that turns its data asset's list of sub-task IDs into interaction
 * points that task workers can claim, and adds itself to a registry for lookup. Init must run
 * first, because it stores the registry and ship references, syncs the serialized offsets with the
 * data, builds one point per offset, creates the Intact state and registers the object. After
 * that, the registry asks HasFreeInteractionPointWithActionType and CurrentState to filter
 * candidates, and workers claim a point through OccupyInteractablePoint. OnDestroy removes the
 * object from the registry again.
 */
using Interactables;
using System.Collections.Generic;
using System.Linq;
using EldaTro;
using Ship;
using Tasks;
using Tasks.SubTasks;
using UnityEngine;

namespace Interactables
{
    [System.Serializable]
    [ExecuteInEditMode]
    public abstract class InteractableObject : MonoBehaviourCached, IInteractable
    {
        #region Fields

        [SerializeField] private bool _showGizmosAndHandles = true;

        [SerializeField] protected GridID _gridID;
        [SerializeField] protected InteractableObjectData _interactableObjectData;
        protected InteractableObjectState _interactableObjectState;

        /// <summary>
        /// Serialized per-sub-task offsets; UpdatePoints adds a zero offset for each missing data
        /// ID and can drop entries whose ID the data no longer lists.
        /// </summary>
        [SerializeField] protected List<InteractablePointOffset> _offsets = new List<InteractablePointOffset>();
        /// <summary>
        /// Runtime points, one per entry of _offsets, each wrapping the same offset instance and
        /// recording its occupant; they are rebuilt only in Init.
        /// </summary>
        protected List<InteractablePoint> _points = new List<InteractablePoint>();

        public SubTaskID GizmosDrawPointBySubTaskID;

        /// <summary>
        /// Filled in Init from every child MeshRenderer; until then ToggleVisibility returns
        /// without doing anything.
        /// </summary>
        MeshRenderer[] _meshes;

        /// <summary>
        /// Reference of entity ref.
        /// </summary>
        protected EntityRefs _shipRefs;

        InteractableObjectsRegistry _interactableObjectsRegistry;

        #endregion
        #region Properties

        public bool ShowGizmosAndHandles => _showGizmosAndHandles;

        public GridID GridID => _gridID;
        public void SetGridID(GridID gridID) => _gridID = gridID;

        public InteractableObjectData InteractableObjectData => _interactableObjectData;

        public InteractableObjectID InteractableObjectType => _interactableObjectData.InteractableObjectType;

        public List<InteractablePointOffset> Offsets => _offsets;

        /// <summary>
        /// Reading this before Init throws, because _interactableObjectState is only created there.
        /// </summary>
        public InteractableObjectStateType CurrentState => _interactableObjectState.CurrentState;

        public bool CanBeUsed => CurrentState != InteractableObjectStateType.Broken;

        #endregion


        /// <summary>
        /// Calling this again clears and rebuilds the points and resets the state to Intact, so any
        /// occupancy and damage are dropped.
        /// </summary>
        public virtual void Init(InteractableObjectsRegistry interactableObjectsRegistry, EntityRefs entityRefs)
        {
            _interactableObjectsRegistry = interactableObjectsRegistry;

            _points.Clear();
            _shipRefs = entityRefs;
            _meshes = GetComponentsInChildren<MeshRenderer>();

            UpdatePoints();

            SubTaskID[] subTasksID = GetDataSubTasksID();

            // Adds a zero offset for each data sub-task ID that has no offset entry yet.
            for (var i = 0; i < subTasksID.Length; i++)
            {
                bool flag = true;

                for (var j = 0; j < _offsets.Count; j++)
                {
                    if (_offsets[j].TaskID == subTasksID[i])
                    {
                        flag = false;
                    }
                }

                if (flag)
                {
                    _offsets.Add(new InteractablePointOffset(Vector3.zero, subTasksID[i]));
                }
            }

            // Points follow the order of _offsets, and OccupyInteractablePoint takes the first
            // matching point in that order.
            for (int i = 0; i < _offsets.Count; i++)
            {
                _points.Add(new InteractablePoint(_offsets[i]));
            }

            _interactableObjectState = new InteractableObjectState();

            // Registration comes last so registry lookups only ever see an object whose points and
            // state already exist.
            RegisterSelf();
        }
        protected override void OnDestroy()
        {
            UnRegisterSelf();
            base.OnDestroy();
        }
        protected virtual void RegisterSelf()
        {
            _interactableObjectsRegistry.AddInteractableObject(this);
        }
        /// <summary>
        /// The Unity bool check is false for a registry that was never set or is already destroyed,
        /// so teardown order does not matter.
        /// </summary>
        protected virtual void UnRegisterSelf()
        {
            if (_interactableObjectsRegistry)
            {
                _interactableObjectsRegistry.RemoveInteractableObject(this);
            }
        }
        public virtual void Repair()
        {
            _interactableObjectState.Repair();
        }
        public virtual void DamageToState(InteractableObjectStateType state)
        {
            _interactableObjectState.DamageToState(state);
        }

        #region IInteractable
        public Transform Transform => cachedTransform;
        public Vector3 PositionWorld
        {
            get => cachedTransform.position;
            set => cachedTransform.position = value;
        }

        /// <summary>
        /// Returns false when the data or its sub-task list is missing; otherwise true if any point
        /// has the ID, occupied or not.
        /// </summary>
        public bool CanInteractWithSubTaskID(SubTaskID subTaskID)
        {
            if (_interactableObjectData == null || _interactableObjectData.SubTasks == null) 
                return false;
            return _points.Any(t => t.InteractablePointOffset.TaskID == subTaskID);
        }

        public bool HasFreeInteractionPointWithActionType(SubTaskID subTaskID)
        {
            return _points.Any((t) => t.InteractablePointOffset.TaskID == subTaskID && t.IsOccupiedBy == null);
        }

        /// <summary>
        /// Claims the first point with a matching ID that is free or already held by this worker.
        /// Example: two points for the same ID, the first held by worker A; worker B gets the
        /// second, and A gets the first back. When no point qualifies it logs and returns null. If
        /// the ID is absent, both errors are logged, because havePointToOccupy also stays false.
        /// </summary>
        public InteractablePoint OccupyInteractablePoint(SubTaskID subTaskID, TaskWorker worker)
        {
            InteractablePoint occupiedPoint = null;
            bool haveTaskID = false;
            bool havePointToOccupy = false;
            for (int i = 0; i < _points.Count; i++)
            {
                if (_points[i].InteractablePointOffset.TaskID == subTaskID)
                {
                    haveTaskID = true;
                    if (PointCanBeOccupied && _points[i].IsOccupiedBy != null && _points[i].IsOccupiedBy != worker)
                        continue;
                    havePointToOccupy = true;
                    _points[i].OccupyPoint(worker);
                    occupiedPoint = _points[i];
                    break;
                }
            }

            if (!haveTaskID)
            {
                Debug.LogError($"No {subTaskID} point in {name}");
            }

            if (!havePointToOccupy)
            {
                Debug.LogError($"No free {subTaskID} point in {name}");
            }
            return occupiedPoint;
        }

        /// <summary>
        /// A subclass returning false lets a matching point be claimed whatever its current
        /// occupant, and the new worker replaces that occupant.
        /// </summary>
        protected virtual bool PointCanBeOccupied => true;

        #endregion

        public virtual void ToggleVisibility(bool v)
        {
            if(_meshes == null)
                return;
            var renders = _meshes;
            foreach (var render in renders)
            {
                render.enabled = v;
            }
        }

        /// <summary>
        /// The result depends only on this object's forward axis expressed in the ship's rotatable
        /// root space.
        /// </summary>
        public Vector3 GetInteractorDirectionRelativeToRoot(InteractablePoint point)
        {
            return _shipRefs.XZRotatableRoot.InverseTransformDirection(transform.forward);
        }

        /// <summary>
        /// Makes _offsets follow the data asset while keeping hand-set offsets for IDs that are
        /// still listed. Example: data {A,B} and offsets {A,C}: B is added, giving {A,C,B}; 2 &lt;
        /// 3, so C is removed, leaving {A,B}.
        /// </summary>
        public void UpdatePoints()
        {
            for (var i = 0; i < _interactableObjectData.SubTasks.Length; i++)
            {
                if (_offsets.FirstOrDefault(t => t.TaskID == _interactableObjectData.SubTasks[i]) == null)
                    _offsets.Add(new InteractablePointOffset(Vector3.zero, _interactableObjectData.SubTasks[i]));
            }


            if (_interactableObjectData.SubTasks.Length < _offsets.Count)
            {
                for (int i = _offsets.Count - 1; i >= 0; i--)
                {
                    if (!GetDataSubTasksID().Contains(_offsets[i].TaskID))
                    {
                        _offsets.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a fresh copy, so callers cannot change the asset's array through it.
        /// </summary>
        SubTaskID[] GetDataSubTasksID()
        {
            SubTaskID[] toReturn = new SubTaskID[_interactableObjectData.SubTasks.Length];

            for (var i = 0; i < _interactableObjectData.SubTasks.Length; i++)
            {
                toReturn[i] = _interactableObjectData.SubTasks[i];
            }

            return toReturn;
        }
    }
}
