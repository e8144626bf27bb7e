/*
 * Keeps a resource's tooltip in step with its stored amount. SetType subscribes to the amount, and
 * each emitted value rebuilds the header from the resource name and the body from the amount, tags
 * and, for edible resources, consumption gains. AddTo ties the subscription to this component's
 * lifetime.
 */
using ShipResources;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GuiWorkplaceItemInProgress : MonoBehaviour
{
    [SerializeField]
    private Tooltip _tooltip;

    private Resource _resource;

    public void SetType(Resource resource)
    {
        _resource = resource;

        
        _resource.Amount.Subscribe(x =>
        {
            UpdateTooltip();
        }).AddTo(this);
    }

    /// <summary>
    /// Each guard logs and returns without touching the tooltip, so it keeps its previous text.
    /// </summary>
    void UpdateTooltip()
    {
        if (_resource == null)
        {
            Debug.Log("Error in tooltip, resource type is none");
            return;
        }

        if (_tooltip == null)
        {
            Debug.LogError("Tooltip null "+transform.GetGameObjectPath());
            return;
        }
        
        if (_resource.ResourceOptions == null)
        {
            Debug.LogError("_resource.ResourceOptions null");
            return;
        }

        _tooltip.TooltipData.Header = _resource.ResourceOptions.Name;

        var bodyResult = $"{_resource.Amount.Value} units";
        // Tags are joined with ", " and the separator is skipped after the last one.
        for (int i = 0; i < _resource.ResourceOptions.Tags.Count; i++)
        {
            var tag = _resource.ResourceOptions.Tags[i];
            bodyResult += $"{tag.ConvertToString()}"+(i == _resource.ResourceOptions.Tags.Count-1 ? "" : ", ");
        }

        if (_resource.ResourceOptions.Tags.Contains(ResourceTags.Edible))
        {
            // Only positive gains get a line, so an edible item with no gains shows just the
            // heading.
            bodyResult += "\nConsumption effects:\n";

            string recoveryRateString = _resource.ResourceOptions.EnergyGain > 0 ? "+"+_resource.ResourceOptions.EnergyGain+" recovery rate\n" : ""; 
            string healthGainString = _resource.ResourceOptions.HpGain > 0 ? "+"+_resource.ResourceOptions.HpGain+" health gain\n" : ""; 
            string moraleGainString = _resource.ResourceOptions.MoraleGain > 0 ? "+"+_resource.ResourceOptions.MoraleGain+" spirits gain" : ""; 

            bodyResult += recoveryRateString;
            bodyResult += healthGainString;
            bodyResult += moraleGainString;
        }

        _tooltip.TooltipData.Body = bodyResult;
    }
}
