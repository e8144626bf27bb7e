/*
 * A kitchen workplace whose task-adding and GUI hooks do nothing.
 */
using UnityEngine;

namespace Workplaces
{
  public class Kitchen : Workplace
  {
    public override void AddFirstPossibleTask()
    {
    }

    public override void ShowGUI()
    {
    }
  }
}
