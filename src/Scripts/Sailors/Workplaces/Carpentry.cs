/*
 * A carpentry workplace with empty task and GUI hooks whose officer skill multiplier comes from
 * TaskWorker's shared value.
 */
using Combat.Naval;
using Interactables;
using Ship;
using Tasks;
using UnityEngine;

namespace Workplaces
{
  public class Carpentry : Workplace
  {
    public override void AddFirstPossibleTask()
    {
    }
    
    public override void ShowGUI()
    {
    }

    protected override int OfficerSkillMultiplier => TaskWorker.OfficerSkillMultiplier;
  }
}
