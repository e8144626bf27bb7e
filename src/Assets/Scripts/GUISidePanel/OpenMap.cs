/*
 * Highlights this button while the world map is shown and clears it when hidden, listening only
 * while enabled.
 */
using WorldMap;

namespace GUISidePanel
{
    public class OpenMap : WindowToggleButton
    {
        private void OnEnable()
        {
            GUIWorldMap.OnMapShown += OnButtonEffectActive;
            GUIWorldMap.OnMapHidden += OnButtonEffectDisabled;
        }

        private void OnDisable()
        {
            GUIWorldMap.OnMapShown -= OnButtonEffectActive;
            GUIWorldMap.OnMapHidden -= OnButtonEffectDisabled;
        }
    }
}
