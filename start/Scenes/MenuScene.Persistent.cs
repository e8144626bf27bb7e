using Make = Start.Build;
using Data;
using Game;
using SaveSystem;
using Scenario;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class MenuScene
    {
        // The persistent object of the menu scene: the save states and save system, the game setup, the data registry
        // (Resourcer), the new-game initializer, the music, the loading screen and the tooltip. Persistent.Awake keeps it
        // across scene loads; when the menu is loaded again from a game it is still there and is not built twice.
        static partial void BuildPersistent(GameData data)
        {
            if (Object.FindObjectOfType<Persistent>() != null)
                return;

            GameObject root = Make.Object("Persistent");
            root.SetActive(false);
            Transform t = root.transform;

            root.AddComponent<Persistent>()
                .Set("_versionNumber", new Persistent.VersionInfo().Set("_version", Application.version));

            GameObject states = Make.Object("GameState", t);
            states.AddComponent<GameState>();
            states.AddComponent<GameEnvironmentState>();
            Make.Add<SaveSystemCore>("SaveSystem", t);

            Make.Add<GameSetupData>("GameSetup", t)
                .Set("_captainStories", data.CaptainStories)
                .Set("_scenarios", data.Scenarios)
                .Set("_defaultSettings", data.DefaultSettings);

            BuildResourcer(data, t);
            Make.Add<GlobalInitializer>("GlobalInitializer", t);
            BuildAudio(t);
            BuildLoader(t);
            BuildTooltip(t);

            root.SetActive(true);
        }

        // The registry of the game's data assets.
        private static void BuildResourcer(GameData data, Transform parent) =>
            Make.Add<Resourcer>("Resourcer", parent)
                .Set("_sailorsNames", data.SailorsNames)
                .Set("_spanishSailorsNames", data.SpanishSailorsNames)
                .Set("_traits", data.Traits)
                .Set("_resourcesCollection", data.ResourcesCollection)
                .Set("_tasksCollection", data.TasksCollection)
                .Set("_pricesCollection", data.PricesCollection)
                .Set("_shipTargetsInfo", data.ShipTargetsInfo)
                .Set("_worldObjectsData", data.WorldObjectsData)
                .Set("_encountersData", data.EncountersData)
                .Set("_questsData", data.QuestsData)
                .Set("_captainExpData", data.CaptainExpData)
                .Set("_captainSkillsData", data.CaptainSkillsData)
                .Set("lootData", data.LootData)
                .Set("_rationModesData", data.RationModesData)
                .Set("_workingModesData", data.WorkingModesData)
                .Set("_flags", data.Flags)
                .Set("_encountersTooltipsData", data.EncountersTooltipsData)
                .Set("_sailorsBackgroundsData", data.SailorsBackgroundsData)
                .Set("_sailorExpLevels", data.SailorExpLevels)
                .Set("_sailorSkillsData", data.SailorSkillsData)
                .Set("_sailorSpecializationsData", data.SailorSpecializationsData)
                .Set("_playerCrewPresets", data.CrewPresets);

        // The music: one source, one (silent) clip per music mode.
        private static void BuildAudio(Transform parent)
        {
            var source = Make.Add<AudioSource>("Music", parent);
            source.loop = true;
            source.gameObject.AddComponent<AudioController>()
                .Set("_musicSource", source)
                .Set("_musicByMode", new[] { AudioClip.Create("Menu music", 44100 * 120, 2, 44100, false) });
        }

        // The loading screen: status text, a spinner, and the button that starts play once the game scene is ready.
        private static void BuildLoader(Transform parent)
        {
            GameObject screen = Make.Ui("LoadingScreen", parent);
            var canvas = screen.AddComponent<Canvas>();
            canvas.enabled = false;
            var loader = screen.AddComponent<ALoader>();

            TextMeshProUGUI status = Make.Text("LoadingStatus", screen.transform, "Loading..");
            GameObject spinner = Make.Ui("LoadingSpinner", screen.transform);
            spinner.AddComponent<Image>().sprite = Make.BlankSprite("Spinner");
            Button confirm = Make.Button("ConfirmLoadButton", screen.transform, "Begin", loader.ConfirmLoad);

            loader.Set("_canvas", canvas)
                .Set("_status", status)
                .Set("_rotatable", (RectTransform)spinner.transform)
                .Set("_confirmButton", confirm);
        }

        // The tooltip of both scenes, kept with the persistent objects: header, body and lyrical text near the cursor, and the
        // sailor part that the game scene's sailor tooltips show.
        private static void BuildTooltip(Transform parent)
        {
            GameObject screen = Make.Ui("Tooltip", parent);
            var canvas = screen.AddComponent<Canvas>();
            canvas.enabled = false;
            var manager = screen.AddComponent<TooltipManager>();
            GameObject visuals = Make.Ui("TooltipVisuals", screen.transform);
            Transform v = visuals.transform;
            GameObject sailor = Make.Ui("TooltipSailor", v);
            Transform s = sailor.transform;
            sailor.SetActive(false);
            manager.Set("_canvas", canvas)
                .Set("VisualsRect", (RectTransform)v)
                .Set("_headerText", Make.Text("TooltipHeader", v))
                .Set("_bodyText", Make.Text("TooltipBody", v))
                .Set("_lyricalText", Make.Text("TooltipLyrical", v))
                .Set("_sailorGraphics", sailor)
                .Set("_fitnessValue", Make.Text("TooltipFitness", s))
                .Set("_combatValue", Make.Text("TooltipCombat", s))
                .Set("_perceptionValue", Make.Text("TooltipPerception", s))
                .Set("_marksmanshipValue", Make.Text("TooltipMarksmanship", s))
                .Set("_hpValue", Make.Text("TooltipHp", s))
                .Set("_loyaltyValue", Make.Text("TooltipLoyalty", s))
                .Set("_moraleValue", Make.Text("TooltipMorale", s))
                .Set("_workplaceText", Make.Text("TooltipWorkplace", s))
                .Set("_workplaceIcon", Make.AddUi<Image>("TooltipWorkplaceIcon", s))
                .Set("_workplaceIconDefault", Make.BlankSprite("Workplace"))
                .Set("_visuals", v)
                .Set("_offsetFromCursor", new Vector2(16f, -16f));
        }
    }
}
