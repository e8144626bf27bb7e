/*
 * Sets sail groups and the anchor animation from a requested sail state and sums the assigned
 * riggers' skill. Init finds the WeatherManager and the ship's maintenance workplace and gives
 * each sail group the ship's sails. Each group is ticked every frame in Update and cleared in
 * OnDestroy. UpdateSailsRaisedState refuses with false when no worker is assigned. Otherwise it
 * turns on every group up to the requested state, turns off the rest, and starts an anchor tween
 * for the None and First states. UpdateSummaryWorkersAttribute recomputes the summed skill and the
 * count of fit riggers.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Ship;
using Tasks;
using UniRx;
using UnityEngine;
using Weather;

namespace Workplaces
{
  public class Riggers : Workplace
  {
    [SerializeField] private SailsGroup[] _sailsGroups;
    private WeatherManager _weatherManager;
    private ShipMaintanance _shipMaintanance;
    private Tweener _anchorTimeTweener;
    private float _currentTweenProgress;
    
    /// <summary>
    /// Counts the assigned riggers whose Fitness is 4 or more. UpdateSummaryWorkersAttribute
    /// refreshes it.
    /// </summary>
    public UniRx.ReactiveProperty<float> RiggersWithFitness_4_AndMoreCount { get; protected set; } = new UniRx.ReactiveProperty<float>();

    public override void Init()
    {
      base.Init();
      _weatherManager = FindObjectOfType<WeatherManager>();
      _shipMaintanance = ShipRefs.Get<WorkplacesRegistry>()
          .GetWorkplaceByID(WorkplaceID.ShipMaintenance) as ShipMaintanance;
      var sails = ShipRefs.Get<ShipSails>();
      foreach (var sailsGroup in _sailsGroups)
      {
        sailsGroup.Init(sails.Sails);
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      foreach (var sailsGroup in _sailsGroups)
      {
        sailsGroup.Clear();
      }
    }

    private void Update()
    {
      foreach (var sailsGroup in _sailsGroups)
      {
        sailsGroup.Update();
      }
    }

    /// <summary>
    /// Returns false and changes nothing when no assigned slot holds a worker. For example,
    /// requesting First turns on the groups with IDs None and First and turns off every ID above
    /// First up to Count. Each ID uses the first group found with it, and IDs that have no group
    /// are skipped.
    /// </summary>
    public bool UpdateSailsRaisedState(SailsRaisedStateID stateID)
    {
      int workers = 0;
      for (int i = 0; i < WorkersAssigned.Count; ++i)
      {
        if (WorkersAssigned[i].Value)
          ++workers;
      }

      if (workers == 0)
      {
        return false;
      }
      
      for (var makeOn = SailsRaisedStateID.None; makeOn <= stateID; ++makeOn)
      {
        SailsGroup _group = null;
        for (int j = 0; j < _sailsGroups.Length; j++)
        {
          if (_sailsGroups[j].SailsRaisedStateID == makeOn)
          {
            _group = _sailsGroups[j];
            break;
          }
        }

        _group?.SetOn();
      }

      for (var makeOff = stateID + 1; makeOff < SailsRaisedStateID.Count; ++makeOff)
      {
        SailsGroup _group = null;
        for (int j = 0; j < _sailsGroups.Length; j++)
        {
          if (_sailsGroups[j].SailsRaisedStateID == makeOff)
          {
            _group = _sailsGroups[j];
            break;
          }
        }
        
        _group?.SetOff();
      }

      // None lowers the anchor and First raises it; any other state leaves the anchor alone.
      if (stateID == SailsRaisedStateID.None)
      {
        DoAnchorStuff(false);
      }
      
      if(stateID == SailsRaisedStateID.First)
      {
        DoAnchorStuff(true);
      }
      
      return true;
    }

    /// <summary>
    /// Kills a running anchor tween so two tweens cannot drive the capstan at once. It then tweens
    /// from 0 to 1 over 5 seconds, forwarding each value to ShipMaintanance.OnAnchorProgressUpdated
    /// with the direction. The setter never writes _currentTweenProgress, so the getter only
    /// supplies the start value of 0.
    /// </summary>
    private void DoAnchorStuff(bool raising)
    {
      if (_anchorTimeTweener != null && _anchorTimeTweener.active)
      {
        _anchorTimeTweener.Kill();
      }

      _currentTweenProgress = 0;
      
      _anchorTimeTweener = DOTween
          .To(() => _currentTweenProgress, x => _shipMaintanance.OnAnchorProgressUpdated(x, raising), 1f, 5);
    }

    /// <summary>
    /// Turns off every sail group without checking workers and without touching the anchor.
    /// </summary>
    public void ForceSailToRoll()
    {
      foreach (var sailsGroup in _sailsGroups)
      {
        sailsGroup.SetOff();
      }
    }

    /// <summary>
    /// Once a quest iteration call returns true, later assignments stop calling the quest system.
    /// </summary>
    private bool _goalCompleted_AssignRigger = false;
    public override bool AssignWorker(TaskWorker worker, bool byGUIClick = true)
    {
      if (!_goalCompleted_AssignRigger)
      {
        _goalCompleted_AssignRigger = Quests.QuestsAccessor.IterateScenarioQuestStepByStep(Quests.QuestScenarioID.TTR_AssignRigger);
      }
      return base.AssignWorker(worker,byGUIClick);
    }

    /// <summary>
    /// Work-point checking is turned off for riggers.
    /// </summary>
    protected override void CheckWorkPoints()
    {
      // disabled
    }

    public override void AddFirstPossibleTask()
    {
    }

    public override void ShowGUI()
    {
      
    }

    /// <summary>
    /// Each assigned worker adds attribute × 0.01, and a Rigger specialist adds it twice. For
    /// example, an attribute of 50 gives 0.5 for a normal worker and 1.0 for a rigger. Both results
    /// use SetValueAndForceNotify, so subscribers hear about a recount even when the values are
    /// unchanged.
    /// </summary>
    protected override void UpdateSummaryWorkersAttribute()
    {
      float sum = 0;
      float sumRiggersWithFitness_4_AndMoreCount = 0;
      for (int i = 0; i < WorkersAssigned.Count; ++i)
      {
        if (WorkersAssigned[i].Value)
        {
          if (WorkersAssigned[i].Value.Sailor.SailorAttributes.Fitness.Value >= 4)
            sumRiggersWithFitness_4_AndMoreCount += 1;
          
          var skill = WorkersAssigned[i].Value.Sailor.SailorAttributes.GetAtrribute(SailorAttributeID) * 0.01f;
          sum += skill;
          
          if (WorkersAssigned[i].Value.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID ==
              Stats.SailorSpecializationID.Rigger)
          {
            sum += skill;
          }
        }
      }
      RiggersWithFitness_4_AndMoreCount.SetValueAndForceNotify(sumRiggersWithFitness_4_AndMoreCount);
      SummaryWorkersAttributes.SetValueAndForceNotify(sum);
    }

    /// <summary>
    /// Returns a constant 0.01 for every worker.
    /// </summary>
    protected override float SpecBonusSkillMultiplier(TaskWorker worker)
    {
      return 0.01f;
    }
  }
}
