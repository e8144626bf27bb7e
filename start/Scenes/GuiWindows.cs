/*
 * Builds the window screens in code under _root: the sailor card, the captain's journal and
 * skills, the ship's hold, the in-game menu with settings, the score screen and the fade overlay.
 * Each method creates the screen component, its named children and its prefabs. It wires buttons
 * to handler names via nameof and hands everything over with Set calls naming fields. The built
 * screens are kept in builder fields. BuildCaptainJournal reads _captainSkills when wiring its
 * Skills button, so BuildCaptainSkills has to run before it.
 */
using System.Linq;
using CaptainSkills;
using Quests;
using ShipResources;
using Tile;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Start
{
    // The windows: the sailor's card, the captain's journal and skills, the ship's hold, the in-game menu with the
    // settings, the end screen and the fade between scenes.
    internal sealed partial class GuiBuilder
    {
        /// <summary>
        /// Adds a button labelled "Close" as a child of the screen, wired to that screen's own
        /// Hide, and returns the Button.
        /// </summary>
        private static Button Close(ScreenGUI screen, string name) =>
            Gui.Button(name, screen.transform, "Close").OnClick(screen, nameof(ScreenGUI.Hide));

        private void BuildCharacterWindow()
        {
            var w = _characterWindow = Gui.Screen<CharacterWindow>("CharacterWindow", _root, false, true);
            Transform t = w.transform;
            Close(w, "CloseCharacterButton");
            Gui.Button("PreviousSailorButton", t, "<").OnClick(w, nameof(CharacterWindow.SelectPreviousSailor));
            Gui.Button("NextSailorButton", t, ">").OnClick(w, nameof(CharacterWindow.SelectNextSailor));

            // Builds one stat (Health, Morale or Loyalty). The stat gets a text child named after
            // it, such as "HealthText", and an Image on itself that carries its tooltip.
            CharacterStatGUI Stat(string name)
            {
                var stat = Build.AddUi<CharacterStatGUI>(name, t);
                return stat.Set("_statStateText", Build.Text(name + "Text", stat.transform)).Set("_tooltipRef", Gui.TooltipOn(stat.Add<Image>()));
            }

            // Builds one gift button and wires its click to the named CharacterWindow method. It
            // stores the button's tooltip and the button itself in the two named fields, so each
            // call fills two fields of the window.
            Button Gift(string name, string method, string field, string tooltip)
            {
                Button button = Gui.Button(name, t).OnClick(w, method);
                w.Set(tooltip, Gui.TooltipOn(button));
                w.Set(field, button);
                return button;
            }

            Gift("GiveGoldButton", nameof(CharacterWindow.GiveSailorCoin), "_giftButtonCoin", "_boostLoyaltyTooltip");
            Gift("GiveMedicineButton", nameof(CharacterWindow.GiveSailorHerb), "_giftButtonHerb", "_boostHealthTooltip");
            Gift("GiveRumButton", nameof(CharacterWindow.GiveSailorRum), "_giftButtonRum", "_boostMoraleTooltip");

            // The dismiss button and the popup's Keep button call the same ShowDismissPopUp: true
            // to open the confirmation group built next, false to close it.
            Gui.Button("DismissButton", t, "Dismiss").OnClick(w, nameof(CharacterWindow.ShowDismissPopUp), true);
            CanvasGroup dismiss = Gui.Group("DismissPopUp", t, false);
            Gui.Button("ConfirmDismissButton", dismiss.transform, "Dismiss the sailor").OnClick(w, nameof(CharacterWindow.DismissSailor));
            Gui.Button("CancelDismissButton", dismiss.transform, "Keep").OnClick(w, nameof(CharacterWindow.ShowDismissPopUp), false);

            CanvasGroup exp = Gui.Group("ExpPanel", t);
            CanvasGroup specializations = Gui.Group("SpecializationsPanel", t, false);
            Button spec = Gui.Button("SpecializationButton", t).OnClick(w, nameof(CharacterWindow.ToggleSpecializationPanel));
            var specTooltip = Gui.Fill(Build.AddUi<CharacterWindowSpecializationTooltip>("SpecializationTooltip", t));
            // The tooltip's CanvasGroup is made invisible at once, so the tooltip starts hidden.
            // The tooltip also gets its rect and three effect slots, "SpecEffect1" to
            // "SpecEffect3".
            CanvasGroup specTooltipGroup = specTooltip.Add<CanvasGroup>();
            specTooltipGroup.SetVisibility(false);
            specTooltip.Set("_canvasGroup", specTooltipGroup).Set("_visualsRect", (RectTransform)specTooltip.transform)
                .Set("_effects", Enumerable.Range(1, 3).Select(i => Gui.Fill(Build.AddUi<SpecEffectEntryUI>("SpecEffect" + i, specTooltip.transform))).ToArray());
            // OnHover takes a target, an enter handler and an exit handler, and null leaves that
            // side unwired. Entering the spec button calls the window's OnSpecializationMouseOver;
            // leaving it calls the tooltip's own Hide.
            spec.OnHover(w, nameof(CharacterWindow.OnSpecializationMouseOver), null).OnHover(specTooltip, null, nameof(CharacterWindowSpecializationTooltip.Hide));

            var skillEntry = Gui.Prefab<GUISailorSkillEntry>("SailorSkill");
            Gui.Button("SailorSkillButton", skillEntry.transform).OnClick(skillEntry, nameof(GUISailorSkillEntry.OnClick));
            var specEntry = Gui.Prefab<GUISpecializationEntry>("Specialization");
            Gui.Button("SpecializationEntryButton", specEntry.transform).OnClick(specEntry, nameof(GUISpecializationEntry.OnClick))
                .OnHover(specEntry, nameof(GUISpecializationEntry.OnMouseHi), nameof(GUISpecializationEntry.OnMouseByeBye));

            w.Set("_health", Stat("Health")).Set("_morale", Stat("Morale")).Set("_loyalty", Stat("Loyalty"))
                .Set("_dismissCanvasGroup", dismiss)
                .Set("_expCG", exp).Set("_specializationsCG", specializations)
                .Set("_specializationsRoot", Gui.Rect("SpecializationsList", specializations.transform))
                .Set("_currentSpecIcon", spec.GetComponent<Image>())
                .Set("_specTooltip", specTooltip)
                .Set("_level", Build.Text("SailorLevel", exp.transform))
                .Set("_skillPointsAvailable", Build.Text("SailorSkillPoints", exp.transform))
                .Set("_expBar", Gui.Image("SailorExpBar", exp.transform))
                .Set("_skillsLevelsRoots", Enumerable.Range(1, 4).Select(i =>
                {
                    RectTransform level = Gui.Rect("SkillsLevel" + i, exp.transform);
                    level.gameObject.AddComponent<CanvasGroup>();
                    return level;
                }).ToArray())
                .Set("_skillEntryPrefab", skillEntry)
                .Set("_specializationEntryPrefab", specEntry)
                .Set("_traitIconPrefab", Trait())
                .Set("_traitIconsRoot", Gui.Rect("Traits", t));
            Gui.Fill(w);
        }

        /// <summary>
        /// Builds the trait icon prefab with a "TraitName" text; the character window receives it
        /// as _traitIconPrefab.
        /// </summary>
        private static TraitGUIItem Trait()
        {
            var trait = Gui.Prefab<TraitGUIItem>("Trait", false);
            return Gui.Fill(trait.Set("_name", Build.Text("TraitName", trait.transform)));
        }

        private void BuildCaptainJournal()
        {
            var j = _journal = Gui.Screen<GUICaptainJournal>("CaptainJournal", _root, false, true);
            Transform t = j.transform;
            Close(j, "CloseJournalButton");
            // Builds one journal tab. Index 0 is labelled "Captain" and any other index "Quests",
            // and click and hover pass the index to SwitchTab, HoverTab and UnHoverTab. The header
            // array below keeps the order of the content groups, info at 0 and quests at 1, so an
            // index picks a matching header and content.
            Image Tab(string name, int index) =>
                Gui.Button(name, t, index == 0 ? "Captain" : "Quests").OnClick(j, nameof(GUICaptainJournal.SwitchTab), index)
                    .OnHover(j, nameof(GUICaptainJournal.HoverTab), nameof(GUICaptainJournal.UnHoverTab), index).GetComponent<Image>();

            CanvasGroup info = Gui.Group("InfoTab", t);
            CanvasGroup quests = Gui.Group("QuestsTab", t, false);
            // Makes a scroll view under the quests tab. It creates the content rect, assigns it as
            // the scroll's content, and also returns it through the out parameter so the journal
            // gets both.
            ScrollRect Scroll(string name, out RectTransform content)
            {
                var scroll = Build.AddUi<ScrollRect>(name, quests.transform);
                content = Gui.Rect(name + "Content", scroll.transform);
                scroll.content = content;
                return scroll;
            }

            var questEntry = Gui.Prefab<GUIQuestEntry>("QuestEntry", false);
            questEntry.Set("_name", Build.Text("QuestName", questEntry.transform)).Set("_currentGoalCountText", Build.Text("QuestGoal", questEntry.transform));
            Gui.Fill(questEntry);

            // The Skills button targets _captainSkills as it stands at this moment, so
            // BuildCaptainSkills must already have assigned it.
            Gui.Button("CaptainSkillsButton", info.transform, "Skills").OnClick(_captainSkills, nameof(ScreenGUI.ToggleShow));
            j.Set("_tabHeaders", new[] { Tab("InfoTabButton", 0), Tab("QuestsTabButton", 1) })
                .Set("_tabContentsGroups", new[] { info, quests })
                .Set("_scrollRectActive", Scroll("ActiveQuests", out RectTransform active)).Set("_activeQuestsRoot", active)
                .Set("_scrollRectCompleted", Scroll("CompletedQuests", out RectTransform completed)).Set("_completedQuestsRoot", completed)
                .Set("_guiQuestEntryPrefab", questEntry);
            Gui.Fill(j, info.transform);
        }

        // The captain's skill tree: one entry per skill of the data, lines between the connected ones.
        private void BuildCaptainSkills()
        {
            var s = _captainSkills = Gui.Screen<GUICaptainSkills>("CaptainSkills", _root, false, true);
            Close(s, "CloseCaptainSkillsButton");
            RectTransform tree = Gui.Rect("SkillTree", s.transform, 800, 600);
            // Without a resourcer, data stays null. The null-coalescing below then turns both
            // skills and connections into empty lists, and the tree is built empty.
            CaptainSkillsData data = _resourcer != null ? _resourcer.CaptainSkillsData : null;
            // Builds one entry per skill, named by its CaptainSkillID, with "Name" and "Button"
            // children under the same prefix, one line anchor and two glow tweens. ToList runs the
            // Select once. Without it, every later enumeration of entries would build fresh
            // objects, and the lookups below would find entries other than those handed to the
            // screen.
            var entries = (data?.CaptainSkills ?? new System.Collections.Generic.List<CaptainSkillParams>()).Select(skill =>
            {
                var entry = Build.AddUi<GUICaptainSkillEntry>(skill.CaptainSkillID.ToString(), tree);
                Build.Text(skill.CaptainSkillID + "Name", entry.transform, skill.Name);
                Button button = Gui.Button(skill.CaptainSkillID + "Button", entry.transform).OnClick(entry, nameof(GUICaptainSkillEntry.OnClick));
                entry.Set("_captainSkillID", skill.CaptainSkillID).Set("_button", button)
                    .Set("anchors", new[] { Build.AddUi<UILineRendererAnchor>("Anchor", entry.transform) })
                    .Set("_tooltip", Gui.TooltipOn(button))
                    .Set("_canBeUnlockedGlow", Build.AddUi<UIMisc.ColorTweening>("Glow", entry.transform))
                    .Set("_canBeUnlockedGlow2", Build.AddUi<UIMisc.ColorTweening>("Glow2", entry.transform));
                return Gui.Fill(entry);
            }).ToList();
            var connections = (data?.Connections ?? new System.Collections.Generic.List<CaptainSkillConnection>()).Select(c =>
            {
                // Each connection is named "Source-Target" and links the two entries found by
                // CaptainSkillID. First throws InvalidOperationException if a connection names a
                // skill with no entry, and takes the earlier entry when two share an ID.
                var line = Build.AddUi<GUICaptainSKillConnection>($"{c.Source}-{c.Target}", tree);
                line.Set("_captainSkillsID", new[] { c.Source, c.Target })
                    .Set("_skillsEntries", new[] { entries.First(e => e.CaptainSkillID == c.Source), entries.First(e => e.CaptainSkillID == c.Target) })
                    .Set("_line", line.Add<UILineRendererMC>());
                return Gui.Fill(line);
            }).ToList();
            // The lines were added to the tree after the entries, and later siblings draw over
            // earlier ones. Moving each entry to the end keeps the skill buttons above the lines.
            foreach (GUICaptainSkillEntry entry in entries)
                entry.transform.SetAsLastSibling();

            // Besides the built entries and lines, the screen gets bare entry and connection
            // prefabs, again through field names without a leading underscore.
            var entryPrefab = Gui.Prefab<GUICaptainSkillEntry>("CaptainSkillEntry");
            s.Set("_guiSkillsEntries", entries).Set("_guiSkillsConnections", connections).Set("_captainSkillsData", data)
                .Set("_guiSkillsEntriesRoot", tree).Set("guiCaptainSkillEntryPrefab", entryPrefab)
                .Set("guiCaptainSKillsConnectionPrefab", Gui.Prefab<GUICaptainSKillConnection>("CaptainSkillConnection"));
            Gui.Fill(s);
        }

        // The ship's hold: one entry per resource, filters by tag.
        private void BuildShipResources()
        {
            var r = _shipResources = Gui.Screen<ShipResourcesGUI>("ShipResources", _root, false, true);
            Transform t = r.transform;
            Close(r, "CloseShipResourcesButton");
            // Makes one filter button per tag. "All" passes ResourceTags.None, and each button's
            // name comes from its label, such as "FilterFoodButton".
            foreach ((string name, ResourceTags tag) in new[] { ("All", ResourceTags.None), ("Food", ResourceTags.Food), ("Materials", ResourceTags.Materials),
                         ("Ammunition", ResourceTags.Ammunition), ("Items", ResourceTags.Items) })
                Gui.Button($"Filter{name}Button", t, name).OnClick(r, nameof(ShipResourcesGUI.FilterBy), tag);

            // The resource entry prefab keeps its CanvasGroup and LayoutElement on the root. Name,
            // icon, amount and tooltip live under a "Visuals" child, with the amount text inside
            // its own "AmountBox" rect.
            GameObject prefab = Build.Prefab("ResourceEntry", typeof(RectTransform));
            var element = prefab.AddComponent<GameResources.ResourceElementGUI>();
            GuiIndexedName.Add(element);
            GameObject visuals = Build.Ui("Visuals", prefab.transform);
            RectTransform amountBox = Gui.Rect("AmountBox", visuals.transform);
            element.Set("_visuals", visuals).Set("_name", Build.Text("ResourceName", visuals.transform))
                .Set("_iconImage", Gui.Image("ResourceIcon", visuals.transform))
                .Set("_amountRect", amountBox).Set("_amount", Build.Text("ResourceAmount", amountBox))
                .Set("_canvasGroup", prefab.AddComponent<CanvasGroup>()).Set("_layoutElement", prefab.AddComponent<LayoutElement>())
                .Set("_tooltip", Gui.Tooltip("ResourceTooltip", visuals.transform));

            r.Set("_resourcesHolder", Gui.Rect("ResourcesList", t)).Set("_resourcePrefab", prefab)
                .Set("_capacity", Build.Text("CapacityText", t)).Set("_goldAmount", Build.Text("GoldAmount", t));
            Gui.Fill(r);
        }

        // The in-game menu (save, settings, back to the main menu, quit) and the settings panel.
        private void BuildGameMenu()
        {
            var m = _gameMenu = Gui.Screen<GameMenu>("GameMenu", _root, false, true);
            Transform t = m.transform;
            CanvasGroup menu = Gui.Group("MenuPanel", t);
            Gui.Button("ResumeButton", menu.transform, "Resume").OnClick(m, nameof(GameMenu.Hide));
            Button save = Gui.Button("SaveButton", menu.transform, "Save").OnClick(m, nameof(GameMenu.SaveGame));
            Gui.Button("SettingsButton", menu.transform, "Settings").OnClick(m, nameof(GameMenu.ShowSettings));
            // Leaving for the main menu passes true to BackToMainMenu; Resume only calls Hide.
            Gui.Button("MainMenuButton", menu.transform, "Quit to main menu").OnClick(m, nameof(GameMenu.BackToMainMenu), true);
            Gui.Button("QuitButton", menu.transform, "Quit the game").OnClick(m, nameof(GameMenu.QuitGame));

            // The save progress group holds the "Saving..." text and the fill image, which is
            // handed over as _saveFakeBarFill.
            CanvasGroup saving = Gui.Group("SaveProgress", t, false);
            Build.Text("SavingText", saving.transform, "Saving...");

            CanvasGroup settingsGroup = Gui.Group("SettingsPanel", t, false);
            var settings = Build.AddUi<SettingsGUI>("Settings", settingsGroup.transform);
            // Builds one settings toggle. It adds GuiCalls, a label and a checkmark, wires the
            // click to the named SettingsGUI method and stores the toggle in the named field. The
            // slider helper below does the same without a checkmark.
            void Toggle(string field, string name, string label, string method)
            {
                var toggle = Build.AddUi<Toggle>(name, settings.transform);
                toggle.gameObject.AddComponent<GuiCalls>();
                Build.Text(name + "Label", toggle.transform, label);
                GuiCheckmark.Add(toggle);
                settings.Set(field, toggle.OnClick(settings, method));
            }

            void Slider(string field, string name, string label, string method)
            {
                var slider = Build.AddUi<Slider>(name, settings.transform);
                slider.gameObject.AddComponent<GuiCalls>();
                Build.Text(name + "Label", slider.transform, label);
                settings.Set(field, slider.OnClick(settings, method));
            }

            Toggle("_shadowsOn", "ShadowsToggle", "Shadows", nameof(SettingsGUI.ToggleShadows));
            Toggle("_oceanSimplify", "SimpleOceanToggle", "Simple ocean", nameof(SettingsGUI.ToggleSimplifyOcean));
            Toggle("_fogOn", "FogToggle", "Fog", nameof(SettingsGUI.ToggleFog));
            Toggle("_hideSailorsInsideShip", "HideSailorsToggle", "Hide sailors inside the ship", nameof(SettingsGUI.ToggleHideSailorsInsideShip));
            Toggle("_cloudsOn", "CloudsToggle", "Clouds", nameof(SettingsGUI.ToggleClouds));
            Slider("_masterVolumeSlider", "MasterVolumeSlider", "Volume", nameof(SettingsGUI.OnMasterVolumeChange));
            Slider("_musicVolumeSlider", "MusicVolumeSlider", "Music", nameof(SettingsGUI.OnMusicVolumeChange));
            Slider("_soundsVolumeSlider", "SoundsVolumeSlider", "Sounds", nameof(SettingsGUI.OnSoundsVolumeChange));
            // The Back button registers two handlers on the same button, SaveSettings and then
            // CloseSettings.
            Gui.Button("SettingsBackButton", settingsGroup.transform, "Back").OnClick(m, nameof(GameMenu.SaveSettings)).OnClick(m, nameof(GameMenu.CloseSettings));

            settings.Set("_mixer", new UnityEngine.Audio.AudioMixer());
            // The main menu is referenced by scene path, through MenuScene.Name.
            m.Set("_menuCanvasGroup", menu).Set("_mainMenu", new SceneReference { ScenePath = MenuScene.Name }).Set("_settings", settings)
                .Set("_saveButton", save).Set("_saveButtonRef", save.GetComponent<Image>())
                .Set("_settingsCanvasGroup", settingsGroup).Set("_saveFakeBarCanvasGroup", saving)
                .Set("_saveFakeBarFill", Gui.Image("SaveProgressFill", saving.transform));
        }

        private void BuildScore()
        {
            var score = Gui.Screen<GUIScore>("Score", _root, false);
            Gui.Button("ScoreMainMenuButton", score.transform, "Main menu").OnClick(score, nameof(GUIScore.ToMainMenu));
            score.Set("_header", Build.Text("ScoreHeader", score.transform)).Set("_descr", Build.Text("ScoreDescription", score.transform))
                .Set("_score", Build.Text("ScoreTotal", score.transform));
            Gui.Fill(score);
        }

        private void BuildTileTransition()
        {
            // The fade overlay gets its own Canvas, a CanvasGroup and a text, and is kept in
            // _tileTransition.
            _tileTransition = Build.AddUi<GUITileTransition>("TileTransition", _root);
            _tileTransition.Add<Canvas>();
            _tileTransition.Set("_canvasGroup", _tileTransition.Add<CanvasGroup>()).Set("_text", Build.Text("TransitionText", _tileTransition.transform));
        }
    }
}
