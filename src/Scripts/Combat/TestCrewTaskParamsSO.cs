/*
 * Asset holding one crew task's tooltip text, icon, eligible workplaces, duration, fatigue cost,
 * and the perpetual and crafting flags the crew-task UI reads.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Test/CrewTask")]
public class TestCrewTaskParamsSO : ScriptableObject
{
    public string TooltipHeader;
    public string TooltipBody;
    public List<TestCrewTaskGroupButton.Type> Workplaces;
    public Sprite SpriteRef;
    public int Duration;
    public int FatigueCost;
    public bool IsPerpetual;
    public bool IsCraftingTask;
}
