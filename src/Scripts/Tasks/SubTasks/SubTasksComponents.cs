/*
 * Holds the serialized parameters for one sub task and one SubTask subclass per sub task kind.
 * SubTaskParams.CreateTask picks the subclass by reflection from the name of its SubTaskID, so
 * each ID needs a class of the same name in this namespace. The subclasses override base hooks:
 * OnSubTaskStart, OnActionStart, ChangeSailorClip, OnSubTaskProgress, SubTaskFinalize and Reset.
 * Through them they swap sailor animation clips, drive prop animators, spawn or destroy held
 * objects and pin the sailor to the interaction point. Many kinds add nothing to the base SubTask
 * and exist only so that reflection can find a class for their ID.
 */
using System;
using System.Linq;
using Interactables;
using Tasks;
using UnityEngine;
using Workplaces;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tasks.SubTasks
{
    /// <summary>
    /// Inspector-editable settings shared by a sub task instance; CreateTask passes this same
    /// object into the sub task it builds.
    /// </summary>
    [Serializable]
    public class SubTaskParams
    {
        /// <summary>
        /// The enum name of this value is also the class name that CreateTask instantiates.
        /// </summary>
        [SerializeField] protected SubTaskID _subTaskID;
        [SerializeField] protected InteractableObjectID _whereDoTask;
        [SerializeField] protected float _duration;
        [SerializeField] protected AnimationClip[] _sailorActionAnimations;
        [SerializeField] protected AnimationClip _sailorCarryAnimation;
        [SerializeField] protected AnimationClip _craftPropsAnimation;
        [SerializeField] protected AnimationClip _paddlePropsAnimation;
        [SerializeField] protected GameObject _objectsToHand;
        [SerializeField] protected GameObject _objectToHandAfterCraft;
        [SerializeField] protected bool _searchObject;
        [SerializeField] protected TaskGroupID _groupID;
        [SerializeField] protected TaskDependencies _taskDependencies;
        [SerializeField] private Vector2 test;

        public SubTaskID SubTaskID => _subTaskID;

        public void SetSubTaskID(SubTaskID subTaskID)
        {
            _subTaskID = subTaskID;
        }

        public InteractableObjectID WhereDoTask => _whereDoTask;

        public float Duration => _duration;

        /// <summary>
        /// Picks a clip at random on every read, so two reads in a row can return different clips;
        /// callers should read it once and keep the result.
        /// </summary>
        public AnimationClip SailorActionAnimation
        {
            get
            {
                // A missing or empty clip array gives null rather than an index error, and callers
                // test the result before using it.
                if (_sailorActionAnimations == null || _sailorActionAnimations.Length == 0)
                {
                    return null;
                }

                // The integer overload of Random.Range excludes its upper bound, so the index runs
                // from 0 to Length - 1; with 3 clips it is 0, 1 or 2.
                return _sailorActionAnimations[UnityEngine.Random.Range(0, _sailorActionAnimations.Length)];
            }
        }


        public AnimationClip SailorCarryAnimation => _sailorCarryAnimation;

        public AnimationClip CraftPropsAnimation => _craftPropsAnimation;

        public AnimationClip PaddlePropsAnimation => _paddlePropsAnimation;

        public GameObject ObjectsToHand => _objectsToHand;

        public GameObject ObjectToHandAfterCraft => _objectToHandAfterCraft;

        public bool SearchObject => _searchObject;

        public TaskGroupID GroupID => _groupID;

        public TaskDependencies TaskDependencies => _taskDependencies;

        /// <summary>
        /// Sizes the dependency list to count entries from the start.
        /// </summary>
        public SubTaskParams(int count)
        {
            _taskDependencies = new TaskDependencies(count);
        }

        /// <summary>
        /// Only grows the dependency list: new slots are filled with false and existing flags are
        /// kept. With 3 entries and count 5, two false entries are appended; a smaller count leaves
        /// the list untouched.
        /// </summary>
        public void UpdateCounts(int count)
        {
            if (_taskDependencies.Dependencies.Count < count)
            {
                for (int i = _taskDependencies.Dependencies.Count; i < count; i++)
                {
                    _taskDependencies.Dependencies.Add(false);
                }
            }
        }

        /// <summary>
        /// Builds the sub task by reflection, for example SubTaskID.IdleSitTable becomes
        /// Tasks.SubTasks.IdleSitTable. Type.GetType is called with throwOnError true, so an ID
        /// with no matching class throws instead of returning null. The class must also have a
        /// (SubTaskParams, WorkplaceID) constructor.
        /// </summary>
        public ISubTask CreateTask(WorkplaceID workplaceID)
        {
            return (ISubTask)Activator.CreateInstance(Type.GetType($"Tasks.SubTasks.{_subTaskID}", true), this, workplaceID);
        }
    }

    public class CannonReady : SubTask
    {
        public CannonReady(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }
    }

    public class CannonReloading : SubTask
    {
        public CannonReloading(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    public class CannonRepair : SubTask
    {
        public CannonRepair(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    public class CannonShoot : SubTask
    {
        public CannonShoot(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    public class CannonTraining : SubTask
    {
        public CannonTraining(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    public class Craft : SubTask
    {
        /// <summary>
        /// Hashed once and shared; the same trigger is cleared when crafting starts and set when it
        /// ends.
        /// </summary>
        static readonly int ResetCraftPropsTrigger = Animator.StringToHash("Reset");
        public Craft(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Syncs the sailor root to the animated pose before the base removes the worker, so the
        /// sailor is not left where the animation root started.
        /// </summary>
        public override bool RemoveWorker(TaskWorker worker)
        {
            _worker?.SyncRootWithAnim();
            return base.RemoveWorker(worker);
        }

        /// <summary>
        /// Fails when the base action start fails or when no props clip is set, so crafting never
        /// runs without its prop animation.
        /// </summary>
        protected override bool OnActionStart()
        {
            if (!base.OnActionStart() || !_subTaskParams.CraftPropsAnimation)
            {
                return false;
            }

            // Looks for the Animator among the children of the interactable object's parent, not
            // the object itself, and takes the first one found.
            Animator animator = ((InteractableObject)_currentInteractableObject).Transform.parent.GetComponentsInChildren<Animator>()?.First();
            if (animator)
            {
                // Clears a Reset trigger left over from an earlier finalize before the craft clip
                // is played, so it cannot cut the new clip short.
                animator.ResetTrigger(ResetCraftPropsTrigger);
                animator.Play(_subTaskParams.CraftPropsAnimation.name);
            }
            // Whatever the sailor was holding is removed once crafting starts.
            _worker.Sailor.SailorModelRef.DestroyObjectInHand();

            return true;
        }

        /// <summary>
        /// Uses UpdateActionAnimation rather than swapping the controller clip, and turns the
        /// sailor to match the interactable object's rotation. Returns false when there is no
        /// worker or no clip.
        /// </summary>
        protected override bool ChangeSailorClip()
        {
            if (_worker == null)
            {
                return false;
            }

            AnimationClip animation = _subTaskParams.SailorActionAnimation;
            if (!animation)
            {
                return false;
            }

            _worker.Sailor.SailorModelRef.UpdateActionAnimation(animation);
            _worker.cachedTransform.rotation = _currentInteractableObject.Transform.rotation;
            return true;
        }

        public override void SubTaskFinalize()
        {
            // After the base finalize, the sailor root is synced and the crafted object, if one is
            // configured, is put into the sailor's hand.
            base.SubTaskFinalize();

            if (_worker)
            {
                _worker.SyncRootWithAnim();
                if (_subTaskParams.ObjectToHandAfterCraft)
                {
                    _worker.Sailor.SailorModelRef.SpawnObjectInSailor(_subTaskParams.ObjectToHandAfterCraft, Vector3.zero, Vector3.zero);
                }
            }
            // With no props clip nothing was played on the prop, so there is no Reset trigger to
            // send.
            if (!_subTaskParams.CraftPropsAnimation)
            {
                return;
            }

            Animator animator = ((InteractableObject)_currentInteractableObject).Transform.parent.GetComponentsInChildren<Animator>().First();
            if (animator)
            {
                // Sets the Reset trigger that OnActionStart clears, returning the prop animator to
                // its start state.
                animator.SetTrigger(ResetCraftPropsTrigger);
            }
        }
    }

    public class DropAnchor : SubTask
    {
        public DropAnchor(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        Quaternion _prevRot;


        /// <summary>
        /// Snaps the sailor to the interaction position and facing in world space, then parents it
        /// to the interactable object so the sailor moves with it.
        /// </summary>
        protected override void OnSubTaskStart()
        {
            base.OnSubTaskStart();
            _worker.transform.position = _root.TransformToWorld(InteractPositionRelativeToRoot);
            _worker.transform.rotation = Quaternion.LookRotation(_root.TransformDirection(GetInteractorDirectionRelativeToRoot()));
            _worker.transform.SetParent(_currentInteractableObject.Transform);
        }

        /// <summary>
        /// Re-aims the sailor each progress step and then keeps only the local yaw, so pitch and
        /// roll from the direction vector never tilt the model.
        /// </summary>
        protected override void OnSubTaskProgress()
        {
            base.OnSubTaskProgress();
            _worker.transform.rotation = Quaternion.LookRotation(_root.TransformDirection(GetInteractorDirectionRelativeToRoot()));
            _worker.transform.localRotation = Quaternion.Euler(0, _worker.transform.localEulerAngles.y, 0);

        }

        /// <summary>
        /// Counts the worker as arrived once the task needs neither a worker nor an interactable
        /// object.
        /// </summary>
        public override bool WorkerReachedTheObject => !NeedWorker.Value && !NeedInteractableObject;
    }

    public class Eat : SubTask
    {
        private GameObject _mealPlate;

        public Eat(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Skips the base action start: marks the action as started, switches the sailor's clip
        /// directly and puts a spoon in the left hand at a fixed position and rotation offset.
        /// </summary>
        protected override bool OnActionStart()
        {
            actionIsStarted = true;
            AnimationClip animation = _subTaskParams.SailorActionAnimation;
            _worker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(animation);
            _worker.Sailor.SailorModelRef.SpawnObjectInSailor(_worker.Sailor.SailorModelRef.Spoon, new Vector3(-0.0478f, 0.1371f, -0.132f), new Vector3(15.831f, -94.83401f, 61.543f), SailorModel.BodyPartToSpawnIn.LeftHand);
            return true;
        }

        /// <summary>
        /// Occupies the interactable point under IdleSitTable, so eating uses the same seat points
        /// as sitting at the table, and then skips the take-position interaction.
        /// </summary>
        public override void GetInteractablePoint()
        {
            _currentInteractablePoint = _currentInteractableObject.OccupyInteractablePoint(SubTaskID.IdleSitTable, _worker);
            SkipTakePositionInteraction();
        }

        /// <summary>
        /// Removes the spoon from the hand after the base finalize and destroys the meal plate
        /// object.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();
            _worker.Sailor.SailorModelRef.DestroyObjectInHand();
            Object.Destroy(_mealPlate);
        }
    }

    public class HoldNetIdle : SubTask
    {
        public HoldNetIdle(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    /// <summary>
    /// Idle kinds scale their duration by a random factor so sailors do not all finish idling at
    /// once.
    /// </summary>
    public class IdleBoard : SubTask
    {
        public IdleBoard(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
            // Scales the duration already set by the base constructor by a factor from 1 to 5.
            _interactionDuration *= GetRandomDurationFactor;
        }

        /// <summary>
        /// Recomputes from the configured Duration rather than the current value, so repeated
        /// resets never stack factors: Duration 2 with a factor of 3.5 gives 7 each time.
        /// </summary>
        public override void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            base.Reset(releaseInteractableObject, releaseWorkers);
            _interactionDuration = _subTaskParams.Duration * GetRandomDurationFactor;
        }
        /// <summary>
        /// The float overload of Random.Range includes both ends, so the factor runs from 1 to 5
        /// and each read draws a new value.
        /// </summary>
        float GetRandomDurationFactor => Random.Range(1f, 5f);
    }

    public class IdleFloorWall : SubTask
    {
        public IdleFloorWall(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
            // Same random 1 to 5 scaling as the other idle kinds.
            _interactionDuration *= GetRandomDurationFactor;
        }

        public override void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            base.Reset(releaseInteractableObject, releaseWorkers);
            // Rebuilt from the configured Duration on every reset, so factors never compound.
            _interactionDuration = _subTaskParams.Duration * GetRandomDurationFactor;
        }
        float GetRandomDurationFactor => Random.Range(1f, 5f);
    }

    public class IdleSitTable : SubTask
    {
        public IdleSitTable(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
            // Same random 1 to 5 scaling as the other idle kinds.
            _interactionDuration *= GetRandomDurationFactor;
        }

        public override void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            base.Reset(releaseInteractableObject, releaseWorkers);
            _interactionDuration = _subTaskParams.Duration * GetRandomDurationFactor;
        }
        float GetRandomDurationFactor => Random.Range(1f, 5f);

        /// <summary>
        /// Bypasses the base action start and switches the sailor's clip directly, with no prop
        /// animation or position step.
        /// </summary>
        protected override bool OnActionStart()
        {
            actionIsStarted = true;
            AnimationClip animation = _subTaskParams.SailorActionAnimation;
            _worker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(animation);
            return true;
        }
    }

    public class IdleStand : SubTask
    {
        public IdleStand(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
            // Same random 1 to 5 scaling as the other idle kinds.
            _interactionDuration *= GetRandomDurationFactor;
        }

        public override void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            base.Reset(releaseInteractableObject, releaseWorkers);
            // Rebuilt from the configured Duration on every reset, so factors never compound.
            _interactionDuration = _subTaskParams.Duration * GetRandomDurationFactor;
        }
        float GetRandomDurationFactor => Random.Range(1f, 5f);
    }

    public class IdleWall : SubTask
    {
        public IdleWall(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
            // Same random 1 to 5 scaling as the other idle kinds.
            _interactionDuration *= GetRandomDurationFactor;
        }

        public override void Reset(bool releaseInteractableObject, bool releaseWorkers = false)
        {
            base.Reset(releaseInteractableObject, releaseWorkers);
            // Rebuilt from the configured Duration on every reset, so factors never compound.
            _interactionDuration = _subTaskParams.Duration * GetRandomDurationFactor;
        }
        float GetRandomDurationFactor => Random.Range(1f, 5f);
    }

    public class KillYourself : SubTask
    {
        public KillYourself(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Raises the death event and kills the sailor before the base finalize, while _worker
        /// still refers to the dying sailor.
        /// </summary>
        public override void SubTaskFinalize()
        {
            TaskEvents.SailorDied(_worker);
            _worker.Sailor.KillSailor();
            base.SubTaskFinalize();
        }
    }

    public class LeaveTablePosition : SubTask
    {
        public LeaveTablePosition(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Within an Eat task, leaving the table always uses the stand-from-bench-with-plate clip.
        /// Otherwise it uses the configured clip, or skips the sub task when none is set. It
        /// returns true in every case.
        /// </summary>
        protected override bool OnActionStart()
        {
            actionIsStarted = true;
            if (TaskType == TaskType.Eat)
            {
                _worker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(SailorsAnimationsHolder.Me.Animations.StandFromBenchWithPlate);
            }
            else
            {
                AnimationClip animation = _subTaskParams.SailorActionAnimation;

                if (animation)
                {
                    _worker.Sailor.SailorModelRef.AnimatorController.ChangeAnimationClip(animation);
                }
                else
                {
                    Skip();
                }
            }
            return true;
        }
    }

    public class LoosenSailRope : SubTask
    {
        public LoosenSailRope(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    public class MopTheDeck : SubTask
    {
        public MopTheDeck(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (_worker)
            {
                _worker.Sailor.SailorModelRef.DestroyObjectInHand();
            }
        }
    }

    public class PaddleWork : SubTask
    {
        static readonly int ResetPropsTrigger = Animator.StringToHash("Reset");
        public PaddleWork(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Adds nothing to the base removal; unlike Craft, it does not sync the sailor root first.
        /// </summary>
        public override bool RemoveWorker(TaskWorker worker)
        {
            return base.RemoveWorker(worker);
        }

        /// <summary>
        /// Fails when the base action start fails or when no paddle props clip is set.
        /// </summary>
        protected override bool OnActionStart()
        {
            if (!base.OnActionStart() || !_subTaskParams.PaddlePropsAnimation)
            {
                return false;
            }

            // Unlike Craft, searches the interactable object's own children rather than its
            // parent's.
            Animator animator = ((InteractableObject)_currentInteractableObject).GetComponentsInChildren<Animator>()?.First();
            if (animator)
            {
                animator.ResetTrigger(ResetPropsTrigger);
                // Shows the PaddlePoint renderer only while the paddle clip plays; the cast
                // requires the interactable object to be a PaddlePoint.
                animator.Play(_subTaskParams.PaddlePropsAnimation.name);
                ((PaddlePoint)_currentInteractableObject).Renderer.enabled=true;
            }

            return true;
        }

        /// <summary>
        /// Same clip update as Craft, but the sailor's rotation is left as it is.
        /// </summary>
        protected override bool ChangeSailorClip()
        {
            if (_worker == null)
            {
                return false;
            }

            AnimationClip animation = _subTaskParams.SailorActionAnimation;
            if (!animation)
            {
                return false;
            }

            _worker.Sailor.SailorModelRef.UpdateActionAnimation(animation);

            return true;
        }

        /// <summary>
        /// Mirrors OnActionStart: sets the Reset trigger and hides the PaddlePoint renderer again.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (!_subTaskParams.PaddlePropsAnimation)
            {
                return;
            }

            Animator animator = ((InteractableObject)_currentInteractableObject).GetComponentsInChildren<Animator>().First();
            if (animator)
            {
                animator.SetTrigger(ResetPropsTrigger);
                ((PaddlePoint)_currentInteractableObject).Renderer.enabled = false;
            }
        }
    }

    public class PullSailRope : SubTask
    {
        public PullSailRope(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    public class Put : SubTask
    {
        public Put(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Removes the held object before the base finalize, while the worker reference is still in
        /// place.
        /// </summary>
        public override void SubTaskFinalize()
        {
            if (_worker)
            {
                _worker.Sailor.SailorModelRef.DestroyObjectInHand();
            }
            base.SubTaskFinalize();
        }
    }

    public class RaiseAnchor : SubTask
    {
        public RaiseAnchor(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        Quaternion _prevRot;


        /// <summary>
        /// Snaps the sailor to the interaction position and facing, then parents it to the
        /// interactable object so the sailor follows it as it moves.
        /// </summary>
        protected override void OnSubTaskStart()
        {
            base.OnSubTaskStart();
            _worker.transform.position = _root.TransformToWorld(InteractPositionRelativeToRoot);
            _worker.transform.rotation = Quaternion.LookRotation(_root.TransformDirection(GetInteractorDirectionRelativeToRoot()));
            _worker.transform.SetParent(_currentInteractableObject.Transform);
        }

        /// <summary>
        /// Re-aims each step and then keeps only local yaw, so the sailor stays upright.
        /// </summary>
        protected override void OnSubTaskProgress()
        {
            base.OnSubTaskProgress();
            _worker.transform.rotation = Quaternion.LookRotation(_root.TransformDirection(GetInteractorDirectionRelativeToRoot()));
            _worker.transform.localRotation = Quaternion.Euler(0, _worker.transform.localEulerAngles.y, 0);
        }

        /// <summary>
        /// Counts the worker as arrived once neither a worker nor an interactable object is still
        /// needed.
        /// </summary>
        public override bool WorkerReachedTheObject => !NeedWorker.Value && !NeedInteractableObject;
    }

    public class RepairHull : SubTask
    {
        public RepairHull(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// Only runs the base finalize; no hand object is cleared here.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();
        }
    }

    public class RepairSail : SubTask
    {
        public RepairSail(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

    }

    public class SetSailOff : SubTask
    {
        public SetSailOff(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// On cancel, reports progress 0 through the progress callback after the base finalize, so
        /// listeners see the sail action as not done.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (_taskResultID == TaskResultID.Cancel)
            {
                OnSubTaskProgressCallback(this, 0);
            }
        }
    }

    public class SetSailOn : SubTask
    {
        public SetSailOn(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// On cancel, reports progress 0 after the base finalize, like the other sail kinds.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (_taskResultID == TaskResultID.Cancel)
            {
                OnSubTaskProgressCallback(this, 0);
            }
        }
    }

    public class SetSpritSailOff : SubTask
    {
        public SetSpritSailOff(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// On cancel, reports progress 0 after the base finalize.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (_taskResultID == TaskResultID.Cancel)
            {
                OnSubTaskProgressCallback(this, 0);
            }
        }
    }

    public class SetSpritSailOn : SubTask
    {
        public SetSpritSailOn(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }

        /// <summary>
        /// On cancel, reports progress 0 after the base finalize.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();
            if (_taskResultID == TaskResultID.Cancel)
            {
                OnSubTaskProgressCallback(this, 0);
            }
        }
    }

    public class Singing : SubTask
    {
        public Singing(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {
        }
    }

    public class SleepHammockBottom : SubTask
    {
        SwapMeshes _swapMeshes = null;
        HammocksSwinging _hammocksSwinging = null;
        Transform _workerDefaultParentTransform;

        public SleepHammockBottom(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {

        }
        /// <summary>
        /// Looks up the swinging component only when it is not cached yet; finalize clears the
        /// cache so the next run looks it up again.
        /// </summary>
        protected override void OnSubTaskStart()
        {
            base.OnSubTaskStart();
            if (_hammocksSwinging == null)
            {
                _hammocksSwinging = _currentInteractableObject.Transform.GetComponent<HammocksSwinging>();
            }
        }

        /// <summary>
        /// Once the base action has started, the hammock starts swinging and its mesh is swapped,
        /// each step only if that component exists.
        /// </summary>
        protected override bool OnActionStart()
        {
            if (!base.OnActionStart())
            {
                return false;
            }
            _swapMeshes = _currentInteractableObject.Transform.GetComponent<SwapMeshes>();
            if (_hammocksSwinging)
            {
                _hammocksSwinging.Swinging = true;
            }
            if (_swapMeshes)
            {
                _swapMeshes.ChangeMesh();
            }
            return true;
        }

        /// <summary>
        /// Each step pins the sailor to the interaction point and copies the hammock's local z roll
        /// onto the sailor, so the sleeper sways with the hammock.
        /// </summary>
        protected override void OnSubTaskProgress()
        {
            base.OnSubTaskProgress();
            _worker.cachedTransform.position = _root.TransformToWorld(InteractPositionRelativeToRoot);
            _worker.cachedTransform.localRotation = Quaternion.Euler(_worker.cachedTransform.localEulerAngles.x, _worker.cachedTransform.localEulerAngles.y, _hammocksSwinging.transform.localEulerAngles.z);
        }

        /// <summary>
        /// Undoes OnActionStart: restores the mesh, stops the swing and drops the cached component.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (_swapMeshes)
            {
                _swapMeshes.ResetMesh();
            }
            if (_hammocksSwinging)
            {
                _hammocksSwinging.Swinging = false;
                _hammocksSwinging = null;
            }
        }

        public override void Cancel()
        {
            base.Cancel();
        }
    }

    public class SleepHammockTop : SubTask
    {
        SwapMeshes _swapMeshes = null;
        HammocksSwinging _hammocksSwinging = null;
        Transform _workerDefaultParentTransform;

        public SleepHammockTop(SubTaskParams subTaskParams, WorkplaceID workplaceID) : base(subTaskParams, workplaceID)
        {

        }
        /// <summary>
        /// Caches the swinging component on first start, as in the bottom hammock.
        /// </summary>
        protected override void OnSubTaskStart()
        {
            base.OnSubTaskStart();
            if (_hammocksSwinging == null)
            {
                _hammocksSwinging = _currentInteractableObject.Transform.GetComponent<HammocksSwinging>();
            }
        }

        /// <summary>
        /// Starts the swing and swaps the mesh after a successful base action start, each only if
        /// present.
        /// </summary>
        protected override bool OnActionStart()
        {
            if (!base.OnActionStart())
            {
                return false;
            }
            _swapMeshes = _currentInteractableObject.Transform.GetComponent<SwapMeshes>();
            if (_hammocksSwinging)
            {
                _hammocksSwinging.Swinging = true;
            }
            if (_swapMeshes)
            {
                _swapMeshes.ChangeMesh();
            }
            return true;
        }

        /// <summary>
        /// Keeps the sailor on the interaction point and matches the hammock's z roll every
        /// progress step.
        /// </summary>
        protected override void OnSubTaskProgress()
        {
            base.OnSubTaskProgress();
            _worker.cachedTransform.position = _root.TransformToWorld(InteractPositionRelativeToRoot);
            _worker.cachedTransform.localRotation = Quaternion.Euler(_worker.cachedTransform.localEulerAngles.x, _worker.cachedTransform.localEulerAngles.y, _hammocksSwinging.transform.localEulerAngles.z);
        }

        /// <summary>
        /// Restores the mesh, stops swinging and clears the cached component for the next run.
        /// </summary>
        public override void SubTaskFinalize()
        {
            base.SubTaskFinalize();

            if (_swapMeshes)
            {
                _swapMeshes.ResetMesh();
            }
            if (_hammocksSwinging)
            {
                _hammocksSwinging.Swinging = false;
                _hammocksSwinging = null;
            }
        }

        public override void Cancel()
        {
            base.Cancel();
        }
    }
}
