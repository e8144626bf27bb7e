/*
 * Fills a trait's icon, name label and tooltip from its params, using empty strings for null
 * tooltip text, and shows the name label only when showName is true.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TraitGUIItem : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private Tooltip _tooltip;

    public void Init(Traits.TraitParamsSO traitParams, bool showName = true)
    {
        _icon.sprite = traitParams.TraitSprite;
        _name.text = traitParams.TraitName;
        _tooltip.TooltipData.Header = traitParams.TraitName ?? "";
        _tooltip.TooltipData.Body = traitParams.Description ?? "";
        _tooltip.TooltipData.LyricalText = traitParams.LyricalDescription ?? "";
        _name.gameObject.SetActive(showName);
    }
}
