/*
 * Highlights this button while ShipResourcesGUI is shown; global:: reaches the ShipResources
 * namespace, which this class's own name would otherwise shadow.
 */
namespace GUISidePanel
{
    public class ShipResources : WindowToggleButton
    {
        private void OnEnable()
        {
            global::ShipResources.ShipResourcesGUI.OnShown += OnButtonEffectActive;
            global::ShipResources.ShipResourcesGUI.OnHidden += OnButtonEffectDisabled;
        }

        private void OnDisable()
        {
            global::ShipResources.ShipResourcesGUI.OnShown -= OnButtonEffectActive;
            global::ShipResources.ShipResourcesGUI.OnHidden -= OnButtonEffectDisabled;
        }
    }
}
