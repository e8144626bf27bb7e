/*
 * A workplace that adds no tasks of its own and has no GUI. When one of its tasks finishes, it
 * reads the craft amount configured for the resource currently being crafted, then hands the
 * finish on to the base workplace.
 */
using Cysharp.Threading.Tasks;
using Interactables;
using Sirenix.Utilities;
using Ship;
using ShipResources;
using Tasks;
using UnityEngine;

namespace Workplaces
{
  public class BlacksmithStation : Workplace
  {
    public override void AddFirstPossibleTask()
    {
    }

    public override void ShowGUI()
    {
    }

    protected override void OnWorkplaceTaskFinished(ITask task, TaskResultID taskResultID)
    {
      var amount = _currentResourceToCraft.ResourceOptions.CraftAmount;
      
      base.OnWorkplaceTaskFinished(task, taskResultID);
    }
  }
}
