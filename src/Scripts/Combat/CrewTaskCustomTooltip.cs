/*
 * Shows a crew task tooltip: Toggle stores the task and then shows or hides, and Show fills the
 * name, the duration with an "h" suffix and the fatigue cost from that stored task before the base
 * display runs, so a task must be set first.
 */
using MoreLinq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CrewTaskCustomTooltip : ScreenGUI
{
	private TestCrewTaskParamsSO _task;
	[SerializeField] private TextMeshProUGUI _nameText;
	[SerializeField] private TextMeshProUGUI _fatigueCostText;
	[SerializeField] private TextMeshProUGUI _timeEstimateText;

	[SerializeField] private RectTransform _craftingRect;
	
	public void Toggle(TestCrewTaskParamsSO task, bool mode)
	{
		_task = task;
		if (mode)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public override void Show()
	{
		// The crafting section is visible only for crafting tasks.
		_craftingRect.gameObject.SetActive(_task.IsCraftingTask);
		_nameText.text = _task.TooltipHeader;
		_timeEstimateText.text = $"{_task.Duration}h";
		_fatigueCostText.text = $"{_task.FatigueCost}";

		base.Show();
	}
}
