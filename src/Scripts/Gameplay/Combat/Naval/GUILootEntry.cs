/*
 * Fills one loot row from a resource: the icon, the amount, and a tooltip. The tooltip has the
 * name as header and the description as body, plus text listing amount, weight, tags and, for
 * edible resources, any non-zero consumption effects.
 */
using ShipResources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class GUILootEntry : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _amount;
        [SerializeField] private Tooltip _tooltip;

        public void Init(Resource resource)
        {
            _icon.sprite = resource.ResourceOptions.Sprite;
            _amount.text = $"{resource.Amount.Value}";
            
            _tooltip.TooltipData.Header = resource.ResourceOptions.Name;
            
            // Weight is given per 100 units. Example: 250 units at weight 4 shows 250 * 4 / 100 =
            // 10.0 lbs.
            string loot = $"{resource.Amount.Value} units\n" + $"{resource.Amount.Value * resource.ResourceOptions.Weight / 100f:F1} lbs\n";
            
            for (int i = 0; i < resource.ResourceOptions.Tags.Count; i++)
            {
                // Tags are joined with commas, with no separator after the last one.
                loot = loot + resource.ResourceOptions.Tags[i].ConvertToString(true) + (i != resource.ResourceOptions.Tags.Count - 1 ? ", " : "");
            }

            if (resource.ResourceOptions.Tags.Contains(ResourceTags.Edible))
            {
                int energyGain = resource.ResourceOptions.EnergyGain;
                int hpGain = resource.ResourceOptions.HpGain;
                int moraleGain = resource.ResourceOptions.MoraleGain;

                loot = loot + "\nConsumption effects:\n";
                // A zero effect adds no text. Positive values get an explicit plus sign, and
                // negative values already carry their minus.
                string energyText = energyGain == 0 ? "" : energyGain > 0 ? $"+{energyGain} recovery rate\n" : $"{energyGain} energy loss\n";
                string hpText = hpGain == 0 ? "" : hpGain > 0 ? $"+{hpGain} health gain\n" : $"{hpGain} health loss\n";
                string moraleText = moraleGain == 0 ? "" : moraleGain > 0 ? $"+{moraleGain} spirits gain" : $"{moraleGain} spirits loss";

                loot = loot + energyText + hpText + moraleText;
            }

            _tooltip.TooltipData.Body = resource.ResourceOptions.Description;
            _tooltip.TooltipData.LyricalText = loot;
        }
    }
}
