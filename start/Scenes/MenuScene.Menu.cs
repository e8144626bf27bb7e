/*
 * Builds the main menu scene's UI in code: a root canvas holding MainMenu with its buttons, volume
 * slider and guidelines panel, plus two sub-screens (new-game setup and save slots) that each
 * carry their own Canvas, created disabled. Each builder makes child objects with the Make
 * helpers, hooks buttons to methods of the component that owns the screen, and then hands that
 * component its references through chained Set calls keyed by member name. The prefab builders
 * return a component on a prefab, which the setup screen receives as an entry template. The root
 * stays inactive while all this happens and is switched on last, so the Awake and OnEnable of
 * every added component run only after their references are in place.
 */
using Make = Start.Build;
using System.Collections.Generic;
using CaptainSkills;
using GameSetup;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Start
{
    public static partial class MenuScene
    {
        // The main menu: its canvas with MainMenu, the main buttons and volume slider, the guidelines panel, the new-game
        // setup screen (GameSetupUI), the save slots screen (SavesSlotsUI), and the event system.
        static partial void BuildMenu(GameData data)
        {
            // The EventSystem is created first because without one in the scene the buttons,
            // slider and input fields receive no pointer or keyboard events.
            Make.Add<EventSystem>("EventSystem");

            GameObject root = Make.Ui("MainMenu", null);
            root.SetActive(false);
            Transform t = root.transform;
            root.AddComponent<Canvas>();
            var mainMenu = root.AddComponent<MainMenu>();

            Make.Text("Title", t, "Main menu");
            // The version label gets no text here; only the label itself is handed to MainMenu as
            // _version.
            TextMeshProUGUI version = Make.Text("Version", t);

            Make.Button("NewGameButton", t, "New game", mainMenu.ShowScenarios);
            Button continueButton = Make.Button("ContinueButton", t, "Continue", mainMenu.ShowSavesSlots);
            Make.Button("GuidelinesButton", t, "Guidelines", mainMenu.ShowGuidelines);
            // The quick tutorial and quick scenario buttons get no click handler here; only their
            // GameObjects are handed to MainMenu, as with ContinueButton's.
            Button quickTutorial = Make.Button("QuickTutorialButton", t, "Quick tutorial");
            Button quickScenario = Make.Button("QuickScenarioButton", t, "Quick scenario");
            Make.Button("ExitButton", t, "Exit", mainMenu.Exit);

            Make.Text("VolumeLabel", t, "Volume");
            var volume = Make.AddUi<Slider>("VolumeSlider", t);
            // The slider's float value is dropped because OnVolumeChange takes no argument; the
            // slider itself is passed as _volumeSlider.
            volume.onValueChanged.AddListener(_ => mainMenu.OnVolumeChange());

            GameObject guidelines = Make.Ui("Guidelines", t);
            Make.Text("GuidelinesText", guidelines.transform, "You are welcome to stream and record this game.");
            // The close lambda captures the guidelines local; the panel is hidden right after
            // building and opened through ShowGuidelines.
            Make.Button("CloseGuidelinesButton", guidelines.transform, "Close", () => guidelines.SetActive(false));
            guidelines.SetActive(false);

            GameSetupUI gameSetupUI = BuildGameSetup(t);
            SavesSlotsUI savesSlotsUI = BuildSaveSlots(t);

            // Each string names the MainMenu member that receives the value, so names such as
            // _guildelinesRef stay as they stand. _gameScene carries MainScene.Name ("Main") as
            // its ScenePath, the same name the game scene is built under.
            mainMenu.Set("_gameSetupUI", gameSetupUI)
                .Set("_gameScene", new SceneReference { ScenePath = MainScene.Name })
                .Set("_guildelinesRef", guidelines)
                .Set("_version", version)
                .Set("_continueButton", continueButton.gameObject)
                .Set("_mixer", new AudioMixer())
                .Set("_volumeSlider", volume)
                .Set("_savesSlotsUI", savesSlotsUI)
                .Set("_quickTutorialButton", quickTutorial.gameObject)
                .Set("_quickScenarioButton", quickScenario.gameObject);

            // Activated only after every Set above, so the components start with all their
            // references filled.
            root.SetActive(true);
        }

        // The new-game setup screen: captain story, captain and ship names, flag, crew preset, scenario and map seed.
        private static GameSetupUI BuildGameSetup(Transform parent)
        {
            GameObject screen = Make.Ui("GameSetup", parent);
            var canvas = screen.AddComponent<Canvas>();
            // The setup screen starts hidden behind a disabled canvas, and that canvas goes to
            // GameSetupUI as _canvas.
            canvas.enabled = false;
            var ui = screen.AddComponent<GameSetupUI>();
            Transform t = screen.transform;
            Make.Text("GameSetupTitle", t, "New game");

            // Captain story
            Make.Button("PreviousStoryButton", t, "<", ui.PreviousCaptainStory);
            Make.Button("NextStoryButton", t, ">", ui.NextCaptainStory);
            TextMeshProUGUI storyName = Make.Text("CaptainStoryName", t);
            TextMeshProUGUI storyDescription = Make.Text("CaptainStoryDescription", t);
            var portrait = Make.AddUi<Image>("CaptainPortrait", t);
            Make.Text("CaptainNameLabel", t, "Captain");
            TMP_InputField captainName = InputField("CaptainNameInput", t, out TextMeshProUGUI captainPlaceholder);
            Make.Text("CaptainSkillLabel", t, "Captain skill");
            GUICaptainSkillEntry skill = CaptainSkillEntry("CaptainSkill", t);
            TextMeshProUGUI skillName = Make.Text("CaptainSkillName", t);
            Make.Text("ItemsLabel", t, "Items");
            // Items and Resources are empty containers. They are passed as _items and
            // _resourcesRoot together with the tooltipable icon prefab.
            var items = (RectTransform)Make.Ui("Items", t).transform;
            Make.Text("ResourcesLabel", t, "Supplies");
            var resources = (RectTransform)Make.Ui("Resources", t).transform;

            // Ship
            Make.Text("ShipNameLabel", t, "Ship");
            TMP_InputField shipName = InputField("ShipNameInput", t, out TextMeshProUGUI shipPlaceholder);
            shipPlaceholder.text = "Ship name";
            GameObject flag = Make.Ui("CurrentFlag", t);
            var flagBackground = flag.AddComponent<Image>();
            var flagImage = Make.AddUi<Image>("FlagImage", flag.transform);
            // The flag's own Image is the background, and the FlagImage child is drawn over it
            // because UGUI renders children after their parent.
            flag.AddComponent<GUIShipFlagEntry>().Set("_image", flagImage).Set("_backgroundImage", flagBackground);
            Make.Button("PreviousFlagButton", t, "<", ui.PreviousFlag);
            Make.Button("NextFlagButton", t, ">", ui.NextFlag);

            // Crew
            Make.Text("CrewLabel", t, "Crew");
            TextMeshProUGUI crewName = Make.Text("CrewName", t);
            Make.Button("PreviousCrewButton", t, "<", ui.PreviousCrew);
            Make.Button("NextCrewButton", t, ">", ui.NextCrew);
            var crewGroups = (RectTransform)Make.Ui("CrewGroups", t).transform;

            // Scenario and map seed
            Make.Text("ScenarioLabel", t, "Scenario");
            var scenarios = (RectTransform)Make.Ui("Scenarios", t).transform;
            TextMeshProUGUI scenarioDescription = Make.Text("ScenarioDescription", t);
            Make.Text("SeedLabel", t, "Map seed");
            // The placeholder is discarded. OnSeedChanged is tied to onEndEdit, so it runs when
            // editing ends (submit or loss of focus), not on each keystroke, and the typed string
            // is ignored.
            TMP_InputField seed = InputField("SeedInput", t, out _);
            seed.onEndEdit.AddListener(_ => ui.OnSeedChanged());
            Make.Button("RandomSeedButton", t, "Random", ui.RandomizeSeed);

            Make.Button("StartGameButton", t, "Start", ui.StartGame);
            Make.Button("GameSetupBackButton", t, "Back", ui.Hide);

            // The crew-rank and supply sprites are blank sprites named for what they stand for.
            // The three entry prefabs are built fresh in this call.
            ui.Set("_canvas", canvas)
                .Set("VisualsRect", (RectTransform)t)
                .Set("_mapSeedInput", seed)
                .Set("_captainStoryName", storyName)
                .Set("_captainStoryDescription", storyDescription)
                .Set("_shipNameInputField", shipName)
                .Set("_captainNameInputField", captainName)
                .Set("_captainNamePlaceholderText", captainPlaceholder)
                .Set("_guiScenarioEntryPrefab", ScenarioEntryPrefab())
                .Set("_guiScenarioRoot", scenarios)
                .Set("_selectedScenarioDescr", scenarioDescription)
                .Set("_currentFlag", flag.GetComponent<GUIShipFlagEntry>())
                .Set("_crewName", crewName)
                .Set("_guiCrewPresetGroupTypePrefab", CrewGroupPrefab())
                .Set("_guiCrewPresetGroupTypesRoot", crewGroups)
                .Set("_landsmanSprite", Make.BlankSprite("Landsman"))
                .Set("_seamanSprite", Make.BlankSprite("Seaman"))
                .Set("_ableSeamanSprite", Make.BlankSprite("Able seaman"))
                .Set("_goldSprite", Make.BlankSprite("Gold"))
                .Set("_foodSprite", Make.BlankSprite("Food"))
                .Set("_materialsSprite", Make.BlankSprite("Materials"))
                .Set("_guiCaptainSkillRef", skill)
                .Set("_guiCaptainSkillName", skillName)
                .Set("_items", items)
                .Set("_guiTooltipableIconPrefab", TooltipableIconPrefab())
                .Set("_resourcesRoot", resources)
                .Set("_captainPortrait", portrait);
            return ui;
        }

        // A text input: the field, the text it shows, and its placeholder.
        private static TMP_InputField InputField(string name, Transform parent, out TextMeshProUGUI placeholder)
        {
            // With name "SeedInput" the children are named "SeedText" and "SeedPlaceholder".
            // Replace changes every "Input" it finds, so a name without "Input" gives both
            // children the field's own name.
            var field = Make.AddUi<TMP_InputField>(name, parent);
            // The Image gives the field a graphic that UGUI raycasts can hit, so clicks reach the
            // field.
            field.gameObject.AddComponent<Image>();
            field.textComponent = Make.Text(name.Replace("Input", "Text"), field.transform);
            placeholder = Make.Text(name.Replace("Input", "Placeholder"), field.transform);
            return field;
        }

        // The captain's starting skill, shown with its icon and tooltip.
        private static GUICaptainSkillEntry CaptainSkillEntry(string name, Transform parent)
        {
            GameObject go = Make.Ui(name, parent);
            var bg = go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            var tooltip = go.AddComponent<Tooltip>();
            // PointerInteractableForTooltip is handed the Tooltip on the same object, which links
            // pointer events on the entry to that tooltip.
            go.AddComponent<PointerInteractableForTooltip>().Set("_tooltip", tooltip);
            var entry = go.AddComponent<GUICaptainSkillEntry>();
            var activeFrame = Make.AddUi<Image>("ActiveFrame", go.transform);
            var highlight = Make.AddUi<Image>("Highlight", go.transform);
            var icon = Make.AddUi<Image>("Icon", go.transform);
            // Each glow is an Image with a ColorTweening added on the same object, and the
            // ColorTweening (not the Image) is what the entry receives.
            var glow = Make.AddUi<Image>("Glow", go.transform).gameObject.AddComponent<UIMisc.ColorTweening>();
            var glow2 = Make.AddUi<Image>("Glow2", go.transform).gameObject.AddComponent<UIMisc.ColorTweening>();
            entry.Set("_bg", bg)
                .Set("_activeFrame", activeFrame)
                .Set("_highlight", highlight)
                .Set("_button", button)
                .Set("_tooltip", tooltip)
                .Set("_icon", icon)
                .Set("anchors", new UILineRendererAnchor[0])
                .Set("rect", (RectTransform)go.transform)
                .Set("_canBeUnlockedGlow", glow)
                .Set("_canBeUnlockedGlow2", glow2);
            return entry;
        }

        // Prefab of a scenario entry: icon, name, a button that selects it, and the demo-lock tooltip.
        private static GUIScenarioEntry ScenarioEntryPrefab()
        {
            GameObject prefab = Make.Prefab("ScenarioEntry", typeof(RectTransform));
            var image = prefab.AddComponent<Image>();
            var button = prefab.AddComponent<Button>();
            var canvasGroup = prefab.AddComponent<CanvasGroup>();
            var tooltip = prefab.AddComponent<Tooltip>();
            // Every scenario entry carries this demo-lock text; GUIScenarioEntry receives the
            // tooltip as _tooltip.
            tooltip.TooltipData.Header = "Not available in the demo";
            tooltip.TooltipData.Body = "This scenario comes with the full game.";
            prefab.AddComponent<PointerInteractableForTooltip>().Set("_tooltip", tooltip);
            var entry = prefab.AddComponent<GUIScenarioEntry>();
            // The click is bound to the entry's method by name (nameof), not through an
            // onClick.AddListener delegate as in SaveSlot.
            button.OnClick(entry, nameof(GUIScenarioEntry.OnClick));
            GuiIndexedName.Add(entry);
            var icon = Make.AddUi<Image>("ScenarioIcon", prefab.transform);
            TextMeshProUGUI name = Make.Text("ScenarioName", prefab.transform);
            entry.Set("_icon", icon)
                .Set("_name", name)
                .Set("_button", button)
                .Set("_tooltip", tooltip)
                .Set("_canvasGroup", canvasGroup);
            // The frame sprite is set last, on the prefab's root Image, which the entry itself
            // never receives.
            image.sprite = Make.BlankSprite("ScenarioFrame");
            return entry;
        }

        // Prefab of a crew group line: "Seaman x2" with its icon.
        private static GUICrewPresetGroupType CrewGroupPrefab()
        {
            GameObject prefab = Make.Prefab("CrewGroup", typeof(RectTransform));
            var entry = prefab.AddComponent<GUICrewPresetGroupType>();
            // The icon and count text are created inline and passed directly, with no locals kept.
            entry.Set("_icon", Make.AddUi<Image>("CrewGroupIcon", prefab.transform))
                .Set("_text", Make.Text("CrewGroupText", prefab.transform));
            return entry;
        }

        // Prefab of a supply or item icon with its amount and tooltip.
        private static GUITooltipableIcon TooltipableIconPrefab()
        {
            GameObject prefab = Make.Prefab("SupplyIcon", typeof(RectTransform));
            var image = prefab.AddComponent<Image>();
            var tooltip = prefab.AddComponent<Tooltip>();
            prefab.AddComponent<PointerInteractableForTooltip>().Set("_tooltip", tooltip);
            // The root Image serves as the icon, and the amount text is a child.
            var entry = prefab.AddComponent<GUITooltipableIcon>();
            entry.Set("_icon", image)
                .Set("_text", Make.Text("SupplyAmount", prefab.transform))
                .Set("_tooltip", tooltip);
            return entry;
        }

        // The save slots screen: the slots, and the play/load and delete buttons.
        private static SavesSlotsUI BuildSaveSlots(Transform parent)
        {
            GameObject screen = Make.Ui("SaveSlots", parent);
            var canvas = screen.AddComponent<Canvas>();
            canvas.enabled = false;
            var ui = screen.AddComponent<SavesSlotsUI>();
            Transform t = screen.transform;
            Make.Text("SaveSlotsTitle", t, "Saves");

            var slots = new List<SaveSlotEntryUI>();
            // Three slots named SaveSlot_0 to SaveSlot_2 are passed as _savesSlots in creation
            // order.
            for (int i = 0; i < 3; i++)
                slots.Add(SaveSlot($"SaveSlot_{i}", t));

            Button load = Make.Button("LoadSaveButton", t, "Play", ui.LoadPlayClick);
            Button delete = Make.Button("DeleteSaveButton", t, "Delete", ui.DeleteSaveClick);
            Make.Button("SaveSlotsBackButton", t, "Back", ui.Hide);

            ui.Set("_canvas", canvas)
                .Set("VisualsRect", (RectTransform)t)
                .Set("_savesSlots", slots)
                .Set("_loadButton", load)
                .Set("_loadButtonText", load.GetComponentInChildren<TextMeshProUGUI>(true))
                .Set("_deleteButton", delete);
            return ui;
        }

        // One save slot: the saved game's summary, or "Empty slot".
        private static SaveSlotEntryUI SaveSlot(string name, Transform parent)
        {
            GameObject go = Make.Ui(name, parent);
            var frame = go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            var slot = go.AddComponent<SaveSlotEntryUI>();
            // The slot's own Button calls SaveSlotEntryUI.OnClick through a runtime listener.
            button.onClick.AddListener(slot.OnClick);

            // Each slot has two overlaid layers, the saved-game summary and the empty notice, each
            // with its own CanvasGroup handed to the slot as _busyCG and _emptyCG. For slot 1 they
            // are named SaveSlot_1_Saved and SaveSlot_1_Empty.
            GameObject busy = Make.Ui(name + "_Saved", go.transform);
            var busyGroup = busy.AddComponent<CanvasGroup>();
            Transform b = busy.transform;
            TextMeshProUGUI scenario = Make.Text(name + "_Scenario", b);
            var flagBack = Make.AddUi<Image>(name + "_FlagBack", b);
            var flagIcon = Make.AddUi<Image>(name + "_FlagIcon", b);
            TextMeshProUGUI captain = Make.Text(name + "_Captain", b);
            TextMeshProUGUI regionDay = Make.Text(name + "_RegionDay", b);
            TextMeshProUGUI date = Make.Text(name + "_Date", b);
            // Only the GameObject of the "Saved by another version" notice is kept, as
            // _notValidSave.
            GameObject notValid = Make.Text(name + "_NotValid", b, "Saved by another version").gameObject;

            GameObject empty = Make.Ui(name + "_Empty", go.transform);
            var emptyGroup = empty.AddComponent<CanvasGroup>();
            Make.Text(name + "_EmptyText", empty.transform, "Empty slot");

            slot.Set("_busyCG", busyGroup)
                .Set("_emptyCG", emptyGroup)
                .Set("_scenarioName", scenario)
                .Set("_flagBack", flagBack)
                .Set("_flagIcon", flagIcon)
                .Set("_captainDayLevelBackgroundText", captain)
                .Set("_regionDayText", regionDay)
                .Set("_date", date)
                .Set("_notValidSave", notValid)
                .Set("_frame", frame)
                .Set("_selectedColor", new Color(1f, 0.85f, 0.3f));
            return slot;
        }
    }
}
