/*
 * A marine workplace that advances the expedition-assignment tutorial quest whenever a worker is
 * assigned, then delegates to the base assignment.
 */
using Interactables;
using Ship;
using Tasks;
using UniRx;
using UnityEngine;

namespace Workplaces
{
  public class Marines : Workplace
  {
    
    public override void ShowGUI()
    {
    }
    
    /// <summary>
    /// Once a quest iteration call returns true, later assignments stop calling the quest system.
    /// </summary>
    private bool _goalCompleted_AssignMarine = false;
    
    public override bool AssignWorker(TaskWorker worker, bool byGUIClick = true)
    {
      if (!_goalCompleted_AssignMarine)
      {
        _goalCompleted_AssignMarine = Quests.QuestsAccessor.IterateScenarioQuestStepByStep(Quests.QuestScenarioID.TTR_AssignSailorsToExpedition);
      }
      return base.AssignWorker(worker, byGUIClick);
    }

    public override void AddFirstPossibleTask()
    {
    }
  }
}
