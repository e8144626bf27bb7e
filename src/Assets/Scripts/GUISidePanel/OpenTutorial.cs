/*
 * The tutorial reports its visibility as a single bool event; SetButtonActive turns true into the
 * highlight and false into its removal, subscribed only while enabled.
 */
namespace GUISidePanel
{
    public class OpenTutorial : WindowToggleButton
    {
        private void OnEnable()
        {
            TutorialGUI.OnTutorialToggled += SetButtonActive;
        }

        private void OnDisable()
        {
            TutorialGUI.OnTutorialToggled -= SetButtonActive;
        }

        private void SetButtonActive(bool active)
        {
            if (active)
            {
                OnButtonEffectActive();
                return;
            }
            OnButtonEffectDisabled();
        }
    }
}
