/*
 * Runs a cannon's reload, ready and shoot cycle against the ship's ammo stock. When an assigned
 * worker makes the cannon available and it is neither ready nor already reloading, a reload is
 * requested. The reload takes one round from the ship's resource holder into LoadedAmmoType, and
 * the reload task's progress is mirrored into ReloadingProgress. A finished reload sets
 * ReadyToShoot, while a cancelled one returns the round. Shoot clears the ready state, plays sound
 * and smoke after a short random delay, and requests a shoot task. Combat end and ammo switches
 * also hand any loaded round back to the holder before cancelling a reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Combat.Naval;
using DG.Tweening;
using Interactables;
using ShipShooting;
using Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UniRx;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Workplaces
{
  public class Cannon : Workplace
  {
    public ReactiveProperty<bool> ReadyToShoot { get; private set; } = new ReactiveProperty<bool>(false);
    public ReactiveProperty<bool> CannonAvailable { get; private set; } = new ReactiveProperty<bool>();

    public event Action OnTaskOnCannonFinished = () => { };
    public ReactiveProperty<float> ReloadingProgress { get; private set; } = new ReactiveProperty<float>(0f);
    [SerializeField] private AudioSource _audioShoot;
    [SerializeField] private Transform _cannonShootPoint;
    [SerializeField] private ParticleSystem _psSmoke;
    public Transform CannonShootPoint => _cannonShootPoint;

    /// <summary>
    /// Holds only the progress subscription of the current reload task. It is disposed and emptied
    /// when any non-shoot task starts and when a reload finishes, so an old task never drives
    /// ReloadingProgress.
    /// </summary>
    private List<IDisposable> _cannonDisposables = new List<IDisposable>();
    protected override TaskID StandByTaskID => TaskID.CannonReady;

    /// <summary>
    /// The cannon is available only when it is not broken and at least one assigned worker slot
    /// holds a worker. Writing CannonAvailable reaches the Init subscriber only when the value
    /// actually changes, because UniRx ReactiveProperty skips equal values.
    /// </summary>
    private bool CannonAvailabilityStateUpdate()
    {
      var tmp = CannonAvailable;
      var res = !IsBroken && WorkersAssigned != null && WorkersAssigned.Any(t => t.Value != null);
      tmp.Value = res;
      return res;
    }

    public bool IsBroken { get; private set; }

    /// <summary>
    /// None means the cannon is empty. Any other value is a round that has already been deducted
    /// from the ship's resource holder.
    /// </summary>
    public InteractableObjectID LoadedAmmoType { get; private set; }

    public override void Init()
    {
      base.Init();

      // Subscribes to the static combat-end event; OnDisable removes the handler.
      CombatHandler.OnCombatEnd += ClearCannonOnBattleEnd;

      ShipCannons shipCannons = ShipRefs.Get<ShipCannons>();
      _shipResourcesHolder =  ShipRefs.Get<ShipResources.ShipResourcesHolder>();

      // UniRx emits the current value on Subscribe, so a cannon that is already available at Init
      // starts reloading at once.
      CannonAvailable
          .Subscribe(x =>
          {
            if (x)
            {
              if (!ReadyToShoot.Value)
              {
                // Skips the request when a reload is already the current task, so availability
                // flickering cannot queue a second reload or deduct a second round.
                if (CurrentTask.Value == null || CurrentTask.Value.TaskParams.TaskID != TaskID.CannonReloading)
                {
                  // Prefers the ammo type already in the cannon, otherwise the ammo type currently
                  // chosen for the ship's cannons.
                  AddReloadingTask(LoadedAmmoType == InteractableObjectID.None
                      ? shipCannons.ChosenAmmoType.Value
                      : LoadedAmmoType);
                }
              }
            }
          })
          .AddTo(this);
    }

    private ShipResources.ShipResourcesHolder _shipResourcesHolder;

    /// <summary>
    /// Ammo is deducted when loading starts, not when the reload completes, so every cancel path
    /// must refund it.
    /// </summary>
    private void LoadAmmoInCannon(InteractableObjectID ammoType)
    {
      LoadedAmmoType = ammoType;
      _shipResourcesHolder.TakeResource(LoadedAmmoType, 1);
    }

    /// <summary>
    /// Returns the loaded round to the holder and marks the cannon empty. It does nothing when the
    /// cannon is already empty, so calling it twice refunds only once.
    /// </summary>
    private void TakeAmmoFromCannon()
    {
      if (LoadedAmmoType == InteractableObjectID.None)
        return;

      _shipResourcesHolder.AddResource(LoadedAmmoType, 1);
      LoadedAmmoType = InteractableObjectID.None;
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      CombatHandler.OnCombatEnd -= ClearCannonOnBattleEnd;
    }

    /// <summary>
    /// The refund runs before the cancel. LoadedAmmoType is then None, so the cancelled-reload
    /// branch of OnWorkplaceTaskFinished finds nothing to return a second time.
    /// </summary>
    private void ClearCannonOnBattleEnd()
    {
      TakeAmmoFromCannon();
      CancelReloadingTask();
      ReadyToShoot.Value = false;
    }

    private static CannonBatteryShipSideID GetCannonSide(WorkplaceParams workplaceParams)
    {
      switch (workplaceParams.WorkplaceID)
      {
        case WorkplaceID.CannonLeft1:
        case WorkplaceID.CannonLeft2:
        case WorkplaceID.CannonLeft3:
        case WorkplaceID.CannonLeft4:
        case WorkplaceID.CannonLeft5:
        case WorkplaceID.CannonLeft6:
          return CannonBatteryShipSideID.Left;

        case WorkplaceID.CannonRight1:
        case WorkplaceID.CannonRight2:
        case WorkplaceID.CannonRight3:
        case WorkplaceID.CannonRight4:
        case WorkplaceID.CannonRight5:
        case WorkplaceID.CannonRight6:
          return CannonBatteryShipSideID.Right;

        case WorkplaceID.CannonBottom1:
        case WorkplaceID.CannonBottom2:
        case WorkplaceID.CannonBottom3:
          return CannonBatteryShipSideID.Bottom;

        default:
          return CannonBatteryShipSideID.None;
      }
    }

    /// <summary>
    /// Picks the subtasks of the task's own cannon kind plus its TakePosition subtasks, and gives
    /// each the interactable whose index equals the subtask's group id. For example, a subtask in
    /// group 2 gets _interactables[2]. The task must be one of the four cannon task kinds and a
    /// Task instance, because both the subtask array and the cast result are used without null
    /// checks.
    /// </summary>
    protected override void AssignInteractablesToTask(ITask task)
    {
      ISubTask[] _groupForTask = null;

      if (task is CannonReloading)
      {
        _groupForTask = task.SubTasks.Where(t => t is Tasks.SubTasks.CannonReloading).ToArray();
      }

      if (task is CannonShoot)
      {
        _groupForTask = task.SubTasks.Where(t => t is Tasks.SubTasks.CannonShoot).ToArray();
      }

      if (task is CannonRepair)
      {
        _groupForTask = task.SubTasks.Where(t => t is Tasks.SubTasks.CannonRepair).ToArray();
      }

      if (task is CannonTraining)
      {
        _groupForTask = task.SubTasks.Where(t => t is Tasks.SubTasks.CannonTraining).ToArray();
      }

      var _groupForTakePositions = task.SubTasks.Where(t => t is Tasks.SubTasks.TakePosition).ToArray();

      var t = task as Task;

      for (int i = 0; i < _groupForTask.Length; ++i)
      {
        var id = t.GetGroupIdBySubTask(_groupForTask[i]);
        _groupForTask[i].AssignInteractableObject(GetCannonPointForTask((int)id));
      }

      for (int i = 0; i < _groupForTakePositions.Length; ++i)
      {
        var id = t.GetGroupIdBySubTask(_groupForTakePositions[i]);
        _groupForTakePositions[i].AssignInteractableObject(this.GetCannonPointForTask((int)id));
      }
    }

    /// <summary>
    /// The group id is used directly as an index, so it must lie within the _interactables array.
    /// </summary>
    protected InteractableObject GetCannonPointForTask(int id)
    {
      return _interactables[id];
    }

    public void Shoot()
    {
      // Runs as a coroutine, so the cannon stops being ready right away and the firing effects
      // follow later.
      StartCoroutine(DelayedShoot());
    }

    IEnumerator DelayedShoot()
    {
      ReadyToShoot.Value = false;
      // The round is cleared without a refund because firing consumes it.
      LoadedAmmoType = InteractableObjectID.None;

      // Staggers cannons fired at the same moment by anywhere from zero to half a second.
      yield return new WaitForSeconds(Random.Range(0f, 0.5f));
      _audioShoot.PlayWithRandomPitch();

      _psSmoke.Play();

      AddTaskRequest(TaskID.CannonShoot);
    }

    /// <summary>
    /// Change loaded ammo.
    /// Will cancel reloading task and start new one with new ammo type.
    /// </summary>
    /// <param name="newAmmo">New ammo type to reload.</param>
    public void SwitchAmmo(InteractableObjectID newAmmo)
    {
      // The refund comes first, so a round that was loaded or already ready goes back to the
      // holder before the reload is cancelled.
      TakeAmmoFromCannon();

      CancelReloadingTask();

      // A new reload is requested only when no task remains. A running shoot, repair or training
      // task therefore leaves the cannon unloaded until availability triggers a reload again.
      if (CurrentTask.Value == null)
      {
        AddReloadingTask(newAmmo);
      }

      ReadyToShoot.Value = false;
    }
    
    private void CancelReloadingTask()
    {
      if (CurrentTask.Value != null && CurrentTask.Value.TaskParams.TaskID == TaskID.CannonReloading)
      {
        CancelCurrentTask();
      }
    }

    /// <summary>
    /// Loads ammo from resources holder.
    /// If there is no ammo, loading cancels.
    /// </summary>
    /// <param name="newAmmo">Ammo type to check resource holder.</param>
    public void AddReloadingTask(InteractableObjectID newAmmo)
    {
      // With no ammo of this type, the progress bar is reset to 0, nothing is loaded and no task
      // is requested.
      if (!CheckForAmmoInResourcesHolder(newAmmo))
      {
        Debug.Log($"No {newAmmo} in {ShipRefs}");
        UpdateReloadingProgress(0f);
        return;
      }
      LoadAmmoInCannon(newAmmo);

      AddTaskRequest(TaskID.CannonReloading);
    }

    /// <summary>
    /// Checks if ammo resource exists in ship resource holder.
    /// </summary>
    /// <param name="ammoType">Ammo type to check in holder.</param>
    /// <returns>true if ammo exists, false if not</returns>
    private bool CheckForAmmoInResourcesHolder(InteractableObjectID ammoType)
    {
      if (_shipResourcesHolder.HasResource(ammoType))
        return true;
      return false;
    }

    
    protected override void OnWorkplaceTaskStarted(ITask task)
    {
      base.OnWorkplaceTaskStarted(task);

      // A shoot task only resets the progress bar and keeps any existing progress subscription.
      if (task.TaskParams.TaskID == TaskID.CannonShoot)
      {
        UpdateReloadingProgress(0f);
        return;
      }

      // Starting any other task while the cannon is ready unloads the ready round back into the
      // holder.
      if (ReadyToShoot.Value)
      {
        TakeAmmoFromCannon();
      }

      ClearCannonDisposables();
      if (task.TaskParams.TaskID == TaskID.CannonReloading)
      {
        task.Progress.Subscribe(UpdateReloadingProgress)
            .AddTo(_cannonDisposables);
      }
    }
    
    /// <summary>
    /// A reload that ends with any result other than Cancel makes the cannon ready, and a cancelled
    /// reload refunds its round. OnTaskOnCannonFinished is raised for shoot and repair tasks and
    /// for any cancelled task that is not a reload.
    /// </summary>
    protected override void OnWorkplaceTaskFinished(ITask task, TaskResultID taskResultID)
    {
      base.OnWorkplaceTaskFinished(task, taskResultID);
      if (task.TaskParams.TaskID == TaskID.CannonReloading)
      {
        ClearCannonDisposables();
        if (taskResultID != TaskResultID.Cancel)
        {
          ReadyToShoot.Value = true;
        }
        else
        {
          TakeAmmoFromCannon();
          ReadyToShoot.Value = false;
        }
      }
      else
      if (task.TaskParams.TaskID == TaskID.CannonShoot || task.TaskParams.TaskID == TaskID.CannonRepair || taskResultID == TaskResultID.Cancel)  
      {
        OnTaskOnCannonFinished();
      }
    }

    private void UpdateReloadingProgress(float v)
    {
      ReloadingProgress.Value = v;
    }

    /// <summary>
    /// Availability is recomputed before the base handling, so the Init subscriber can request a
    /// reload as soon as a worker appears.
    /// </summary>
    protected override void OnWorkerAvailable(TaskWorker worker)
    {
      CannonAvailabilityStateUpdate();
      base.OnWorkerAvailable(worker);
    }

    protected override void OnWorkerUnavailable(TaskWorker worker)
    {
      CannonAvailabilityStateUpdate();
      base.OnWorkerUnavailable(worker);
    }

    private void ClearCannonDisposables()
    {
      _cannonDisposables.ForEach(t => t.Dispose());
      _cannonDisposables.Clear();
    }

    public override void AddFirstPossibleTask()
    {
    }

    public override void ShowGUI()
    {
    }

    /// <summary>
    /// Doubles the skill multiplier when the worker's specialization matches this workplace's; a
    /// worker without a specialization gets 1.
    /// </summary>
    protected override float SpecBonusSkillMultiplier(TaskWorker worker)
    {
      if (worker.Sailor.SailorStats.SailorSpecializationParams.Value != null && worker.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID == _workplaceParams.SailorSpecializationID)
      {
        return 2f;
      }

      return 1f;
    }
  }
}
