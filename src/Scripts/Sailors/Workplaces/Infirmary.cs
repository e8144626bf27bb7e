/*
 * Moves this ship's sailors into the infirmary when they fall out of condition and releases them
 * once healed. Init subscribes to static SailorStats events, and OnDisable unsubscribes. A sailor
 * who loses condition is removed from their current workplace, which raises OnSailorNotInCondition
 * with that workplace, is set free, and is then assigned here as a non-GUI assignment. A sailor
 * whose normalized HP reaches 1 while here has their infirmary state reset and is removed. Events
 * for sailors of other ships are ignored.
 */
using System;
using Combat.Naval;
using Interactables;
using JetBrains.Annotations;
using Ship;
using Stats;
using Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

namespace Workplaces
{
  public class Infirmary : Workplace
  {
    /// <summary>
    /// Raised with the sailor and the workplace they were removed from.
    /// </summary>
    public event Action<Sailor, Workplace> OnSailorNotInCondition = (sailor, workplace) => { };
    public override void  Init()
    {
      base.Init();
      Stats.SailorStats.OnSailorChangeCondition += OnSailorChangeCondition;
      Stats.SailorStats.OnSailorChangeHPNormalized += OnSailorChangeHPNormalized;
    }

    protected override void OnDisable()
    {
      base.OnDisable();

      Stats.SailorStats.OnSailorChangeCondition -= OnSailorChangeCondition;
      Stats.SailorStats.OnSailorChangeHPNormalized -= OnSailorChangeHPNormalized;
    }

    private void OnSailorChangeCondition(Sailor sailor, bool inCondition)
    {
      if (sailor.MasterShip != ShipRefs)
      {
        return;
      }

      if (!inCondition)
      {
        if (sailor.TaskWorker.CurrentWorkplace.Value != null)
        {
          var prevWorkplace = sailor.TaskWorker.CurrentWorkplace.Value;
          sailor.TaskWorker.CurrentWorkplace.Value.RemoveWorker(sailor.TaskWorker);
          OnSailorNotInCondition(sailor,prevWorkplace);
        }
        // Freeing runs whether or not the sailor had a workplace, so any running task is dropped
        // before the infirmary assignment.
        sailor.TaskWorker.WorkerTaskManager.SetWorkerFree();
        
        AssignWorker(sailor.TaskWorker, false);
      }
    }

    private void OnSailorChangeHPNormalized(Sailor sailor, float v)
    {
      if (sailor.MasterShip != ShipRefs)
      {
        return;
      }

      // HP is normalized, so 1 means full health, and only sailors currently assigned here are
      // released.
      if (v >= 1f)
      {
        if (sailor.TaskWorker.CurrentWorkplace.Value == this)
        {
          // It is here
          sailor.SailorStats.CurrentInfirmaryState.Value = InfirmaryState.None;
          RemoveWorker(sailor.TaskWorker);
        }
      }
    }

    public override void ShowGUI()
    {
    }

    public override void AddFirstPossibleTask()
    {
    }
  }
}
