/*
 * Builds the HUD over the sea in code, under _root. Each Build method creates a screen component
 * and makes its images, texts, buttons and tooltips as named children. It then hands them to the
 * component with Set calls that name its fields. Buttons reach their handlers by method name
 * through nameof. The game-time panel, the top panel and the events component are kept in fields
 * of the partial class. Object names matter beyond display: BuildTutorialPointers finds
 * "TutorialQuestContent", "OpenCrewButton" and "CaptainJournalButton" by name, so renaming one
 * breaks its pointer.
 */
using System.Linq;
using Combat.Naval;
using GUIMarkerSpots;
using GUISidePanel;
using Overlay;
using Quests;
using Rations;
using UIEventsTasks;
using UnityEngine;
using UnityEngine.UI;
using WorkingMode;

namespace Start
{
    // The HUD over the sea: clock and speed, compass, ship state, the side buttons that open the windows, the current
    // quest, the captain's portrait, ration and working mode, the markers on screen and the floating events.
    internal sealed partial class GuiBuilder
    {
        /// <summary>
        /// Runs the HUD sections one after another. The sections shown here build straight under
        /// _root, so this call order is also their order among _root's children.
        /// </summary>
        private void BuildHud()
        {
            BuildGameTime();
            BuildCompass();
            BuildTopPanel();
            BuildSidePanel();
            BuildQuestPanels();
            BuildRationAndWorkingMode();
            BuildMarkersOnScreen();
            BuildEvents();
            BuildWorkplacesPanel();
        }

        private void BuildGameTime()
        {
            _gameTime = Gui.Screen<GameTimeUI>("GameTime", _root, true);
            Transform t = _gameTime.transform;
            // Builds one speed button. The click calls the named GameTimeUI method. A
            // GameTimeGUIIcon on the same object gets the button's Image, the speed it stands for,
            // and two sprites named after the button: "SlowSpeedButton" gets "SlowSpeedButtonOn"
            // and "SlowSpeedButtonOff".
            GameTimeGUIIcon Icon(string name, GameTimeSpeed speed, string method)
            {
                Button button = Gui.Button(name, t).OnClick(_gameTime, method);
                return button.Add<GameTimeGUIIcon>().Set("_image", button.GetComponent<Image>()).Set("_gameTimeSpeed", speed)
                    .Set("_enabledSprite", Build.BlankSprite(name + "On")).Set("_disabledSprite", Build.BlankSprite(name + "Off"));
            }

            // The "Paused" text is a child of this image, so deactivating the image hides both.
            // GameTimeUI receives the GameObject itself through _pauseImageGO, not a component.
            GameObject pauseImage = Gui.Image("PauseImage", t).gameObject;
            Build.Text("PausedText", pauseImage.transform, "Paused");
            pauseImage.SetActive(false);
            // The pause button is kept apart in _pauseButton with GameTimeSpeed.Travel. The four
            // speed buttons go together into _gameTimeIcons in the order Slow, Normal, X2, X3.
            _gameTime.Set("_daysCount", Build.Text("DayText", t))
                .Set("_dayProgress", Gui.Image("DayProgress", t))
                .Set("_dayTooltip", Gui.Tooltip("DayTooltip", t, "Time"))
                .Set("_pauseButton", Icon("PauseButton", GameTimeSpeed.Travel, nameof(GameTimeUI.PauseClick)))
                .Set("_pauseImageGO", pauseImage)
                .Set("_gameTimeIcons", new[]
                {
                    Icon("SlowSpeedButton", GameTimeSpeed.Slow, nameof(GameTimeUI.SlowSpeedClick)),
                    Icon("NormalSpeedButton", GameTimeSpeed.Normal, nameof(GameTimeUI.NormalSpeedClick)),
                    Icon("SpeedX2Button", GameTimeSpeed.X2, nameof(GameTimeUI.FastSpeedClick)),
                    Icon("SpeedX3Button", GameTimeSpeed.X3, nameof(GameTimeUI.VeryFastSpeedClick)),
                });
        }

        private void BuildCompass()
        {
            var compass = Gui.Screen<GUICompassPanel>("Compass", _root, true);
            Transform t = compass.transform;
            // The wind tooltip's text holds eight placeholders, {0} to {7}, and hovering it calls
            // GUICompassPanel.OnHover. The steering status effect is filled and handed over as
            // _noSteeringStatusEffect.
            compass.Set("_shipSpeed", Build.Text("ShipSpeedText", t))
                .Set("_tooltip", Gui.Tooltip("CompassTooltip", t, "Wind",
                    "Wind: {0}, strength {1}, for {2} more hours\nNext wind: {3}, strength {4}\nShip speed {5} {6}\n{7}")
                    .OnHover(compass, nameof(GUICompassPanel.OnHover)))
                .Set("_sailsStateTooltip", Gui.Tooltip("SailsStateTooltip", t, "Sails"))
                .Set("_noSteeringStatusEffect", Gui.Fill(Build.AddUi<StatusEffect_NoSteering>("SteeringStatus", t)));
            Gui.Fill(compass);
        }

        private void BuildTopPanel()
        {
            _topPanel = Gui.Screen<GUITopPanel>("TopPanel", _root, true);
            Transform t = _topPanel.transform;
            var hull = Gui.Panel<GUIPlayerHull>("PlayerHull", t, false);
            Gui.Fill(hull).Set("_shipNameText", Build.Text("PlayerHullShipName", hull.transform));
            // Range(-20, 41) yields the 41 values -20 through 20, one trend wrapper each. Each
            // wrapper pairs its value with a sprite named after it: -20 gives "HpTrend-20", 0
            // gives "HpTrend0" and 20 gives "HpTrend20".
            _topPanel.Set("_guiPlayerHull", hull)
                .Set("_hpTrends", Enumerable.Range(-20, 41)
                    .Select(v => new HPTrendWrapper().Set("_value", v).Set("_sprite", Build.BlankSprite("HpTrend" + v))).ToArray());
            // Each field name is derived from its label: "Hull" sets "_hullHP" with the text
            // "HullText", and likewise "_sailsHP" and "_gunsHP". A renamed field on GUITopPanel
            // has to match this derived string.
            foreach (string name in new[] { "Hull", "Sails", "Guns" })
                _topPanel.Set($"_{name.ToLowerInvariant()}HP", Build.Text(name + "Text", t));
            Gui.Fill(_topPanel);
        }

        // The buttons along the side that open the windows through the OverlayManager.
        private void BuildSidePanel()
        {
            Transform t = Gui.Canvas("SidePanel", _root).transform;
            // Builds one side button. It adds the toggle component T to a button with an icon
            // child, then gives it the window, the game modes it works in and the icon's
            // transform. Click, enter and exit go to the WindowToggleButton handlers. Modes
            // default to Sailing alone.
            void Toggle<T>(string name, WindowID window, Game.GameModeID modes = Game.GameModeID.Sailing) where T : WindowToggleButton
            {
                Button button = Gui.Button(name, t);
                Transform icon = Gui.Image(name + "Icon", button.transform).transform;
                T toggle = button.Add<T>();
                toggle.Set("_windowID", window).Set("_gameModeID", modes).Set("_buttonIconTransform", icon);
                Gui.Fill(toggle);
                button.OnClick(toggle, nameof(WindowToggleButton.OnMouseClick))
                    .OnHover(toggle, nameof(WindowToggleButton.OnMouseEnter), nameof(WindowToggleButton.OnMouseExit));
            }

            // GameModeID values are combined with |, so they are flags, and atSea covers Sailing
            // and Battle. The game menu adds BattleEnd and Travel. The journal and quests buttons
            // take the Sailing-only default.
            const Game.GameModeID atSea = Game.GameModeID.Sailing | Game.GameModeID.Battle;
            Toggle<GUISidePanel.GameMenu>("GameMenuButton", WindowID.GameMenu, atSea | Game.GameModeID.BattleEnd | Game.GameModeID.Travel);
            Toggle<OpenMap>("WorldMapButton", WindowID.Map, atSea);
            Toggle<OpenCaptainJournal>("CaptainJournalButton", WindowID.CaptainJournal);
            Toggle<OpenQuests>("QuestsButton", WindowID.Quests);
            Toggle<OpenCrew>("OpenCrewButton", WindowID.Crew, atSea);
            Toggle<GUISidePanel.ShipResources>("ShipResourcesButton", WindowID.ShipResources, atSea);
        }

        private void BuildQuestPanels()
        {
            var current = Build.AddUi<GUICurrentQuest>("CurrentQuest", _root);
            Gui.Canvas("CurrentQuestCanvas", current.transform);
            current.Set("_back", Gui.Image("CurrentQuestBack", current.transform).OnHover(current, nameof(GUICurrentQuest.OnHover)))
                .Set("_questName", Build.Text("CurrentQuestName", current.transform))
                .Set("_tooltip", Gui.Tooltip("CurrentQuestTooltip", current.transform));

            var tutorial = Gui.Screen<GUITutorialQuestPanel>("TutorialQuest", _root, false);
            // A 300 by 120 rect holds the tutorial panel's contents. Its name,
            // "TutorialQuestContent", is what the TTR_HoverOver pointer is placed beside.
            Transform t = Gui.Rect("TutorialQuestContent", tutorial.transform, 300, 120);
            tutorial.Set("_parentSizeFitter", t)
                .Set("_back", Gui.Image("TutorialQuestBack", t).OnHover(tutorial, nameof(GUITutorialQuestPanel.OnHover)))
                .Set("_questName", Build.Text("TutorialQuestName", t))
                .Set("_questGoal", Build.Text("TutorialQuestGoal", t))
                .Set("_tooltip", Gui.Tooltip("TutorialQuestTooltip", t));

            var captain = Gui.Screen<GUICaptainPanel>("CaptainPanel", _root, true);
            captain.Set("_captainPortrait", Gui.Image("CaptainPortrait", captain.transform));
            Gui.Button("CaptainPortraitButton", captain.transform).OnClick(_overlay, nameof(OverlayManager.ToggleWindow), WindowID.CaptainJournal);
        }

        private void BuildRationAndWorkingMode()
        {
            var ration = Gui.Screen<GUIRationOnShip>("Ration", _root, true);
            // The mode button's own Image serves as the selected-mode icon, and each click calls
            // OnNextRationModeClick. The working-mode block below follows the same pattern.
            ration.Set("_selectedRationModeIcon", Gui.Button("RationModeButton", ration.transform)
                    .OnClick(ration, nameof(GUIRationOnShip.OnNextRationModeClick)).GetComponent<Image>())
                .Set("_selectedRationModeTooltip", Gui.Tooltip("RationModeTooltip", ration.transform));

            var working = Gui.Screen<GUIWorkingMode>("WorkingMode", _root, true);
            working.Set("_selectedWorkingModeIcon", Gui.Button("WorkingModeButton", working.transform)
                    .OnClick(working, nameof(GUIWorkingMode.OnNextWorkingModeClick)).GetComponent<Image>())
                .Set("_selectedWorkingModeTooltip", Gui.Tooltip("WorkingModeTooltip", working.transform));
        }

        // The markers of the spots near the ship, at their place on screen, with the button to interact with the spot.
        private void BuildMarkersOnScreen()
        {
            var markers = Gui.Screen<GUIMarkersSpots_Screen>("MarkersOnScreen", _root, true);
            ((RectTransform)markers.transform).sizeDelta = new Vector2(1920, 1080);
            // One 60 by 60 marker entry is built as a prefab and handed to the screen through
            // "guiMarkerSpotEntryScreenPrefab". That field name lacks the leading underscore the
            // others use, so the string must stay exactly as written.
            var entry = Gui.Prefab<GUIMarkerSpotEntry_Screen>("MarkerSpot", false);
            ((RectTransform)entry.transform).sizeDelta = new Vector2(60, 60);
            CanvasGroup panel = Gui.Group("InteractPanel", entry.transform);
            Button interact = Gui.Button("InteractButton", panel.transform).OnClick(entry, nameof(GUIMarkerSpotEntry_Screen.InteractButtonClick));
            entry.Set("_root", (RectTransform)entry.transform).Set("_interactPanelCanvasGroup", panel).Set("_interactButton", interact)
                .Set("_interactButtonText", Build.Text("InteractButtonText", interact.transform, "Interact"))
                .Set("_distance", Build.Text("MarkerDistance", entry.transform));
            Gui.Fill(entry);
            markers.Set("guiMarkerSpotEntryScreenPrefab", entry).Set("_guiMarkerSpotsRoot", Gui.Rect("MarkerSpots", markers.transform, 1920, 1080));
        }

        // The floating numbers and notes over the ship and on screen.
        private void BuildEvents()
        {
            Transform t = Gui.Canvas("Events", _root).transform;
            _events = Build.AddUi<GUIEvents>("GUIEvents", t);
            // Builds one event prefab: a CanvasGroup on the root, a _lifeTime of 2, and a text
            // named after it, so "WorldEvent" gets "WorldEventText". It serves for both the world
            // prefab and the screen prefab.
            GUIEvent Prefab(string name)
            {
                var e = Gui.Prefab<GUIEvent>(name, false);
                e.Set("_canvasGroup", e.Add<CanvasGroup>()).Set("_lifeTime", 2f).Set("_text", Build.Text(name + "Text", e.transform));
                return Gui.Fill(e);
            }

            _events.Set("_eventWorldPrefab", Prefab("WorldEvent")).Set("_eventScreenPrefab", Prefab("ScreenEvent"));
            Gui.Fill(_events);
        }
    }
}
