using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Make = Start.Build;

namespace Start
{
    // What the settings act on in the game scene: the sun of the day-night cycle (shadows) and the global volume (fog).
    public static partial class MainScene
    {
        private static void BuildSettingsTargets()
        {
            GameObject sun = Make.Object("DayNightCycle");
            sun.SetActive(false);
            sun.AddComponent<DayNightCycle>()
                .Set("_sun", sun.AddComponent<Light>())
                .Set("_sunRotationCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            sun.SetActive(true);

            var profile = Make.Asset<VolumeProfile>("GlobalVolumeProfile");
            profile.components.Add(Make.Asset<Fog>("Fog"));
            Make.Add<Volume>("GlobalVolume").sharedProfile = profile;
        }
    }

    // A toggle's checkmark, as a text: "on" or "off", kept in step with the toggle like the checkmark graphic.
    public class GuiCheckmark : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        [SerializeField] private TextMeshProUGUI _mark;

        public static void Add(Toggle toggle) =>
            toggle.gameObject.AddComponent<GuiCheckmark>().Set("_toggle", toggle).Set("_mark", Make.Text(toggle.name + "Check", toggle.transform));

        private void LateUpdate() => _mark.text = _toggle.isOn ? "on" : "off";
    }
}
