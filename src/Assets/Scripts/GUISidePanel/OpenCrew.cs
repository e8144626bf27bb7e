/*
 * Mirrors the crew view on this button: highlighted while CrewView is shown and cleared when it
 * hides, listening only while the button is enabled.
 */
using Crew.View;

namespace GUISidePanel
{
    public class OpenCrew : WindowToggleButton
    {
        private void OnEnable()
        {
            CrewView.OnCrewViewShown += OnButtonEffectActive;
            CrewView.OnCrewViewHidden += OnButtonEffectDisabled;
        }

        private void OnDisable()
        {
            CrewView.OnCrewViewShown -= OnButtonEffectActive;
            CrewView.OnCrewViewHidden -= OnButtonEffectDisabled;
        }
    }
}
