/*
 * A crew efficiency stat widget: Init writes a label into the header of a Tooltip on the same
 * GameObject, if there is one, and SetValue prints an integer.
 */
using TMPro;
using UnityEngine;

namespace Crew.View
{
    public class GUICrewEfficiencyStat : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _value;

        public void Init(string tooltipData)
        {
            var tooltip = GetComponent<Tooltip>();

            if (tooltip)
                tooltip.TooltipData.Header = tooltipData;
        }

        public void SetValue(int v) => _value.text = $"{v}";
    }
}
