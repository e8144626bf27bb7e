/*
 * Highlights the side-panel menu button while the global GameMenu is shown and clears it when
 * hidden; global:: is needed because this class has the same name.
 */
namespace GUISidePanel
{
    public class GameMenu : WindowToggleButton
    {
        private void OnEnable()
        {
            global::GameMenu.OnMenuShown += OnButtonEffectActive;
            global::GameMenu.OnMenuHidden += OnButtonEffectDisabled;
        }

        private void OnDisable()
        {
            global::GameMenu.OnMenuShown -= OnButtonEffectActive;
            global::GameMenu.OnMenuHidden -= OnButtonEffectDisabled;
        }
    }
}
