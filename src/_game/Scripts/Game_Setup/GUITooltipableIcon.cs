/*
 * A UI widget that shows an icon and a label and fills its tooltip's header and body. Init writes
 * into the tooltip's existing TooltipData rather than creating new tooltip data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameSetup
{
    public class GUITooltipableIcon : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Tooltip _tooltip;

        public void Init(Sprite sprite, string text, string tooltipHeader, string tooltipBody)
        {
            _icon.sprite = sprite;
            _text.text = text;
            _tooltip.TooltipData.Header = tooltipHeader;
            _tooltip.TooltipData.Body = tooltipBody;
        }
    }
}
