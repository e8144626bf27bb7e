/*
 * Builds the world map with its travel setup, the two ink windows, the island encounters screen,
 * the battle panel and the post-battle report as Unity UI. Buttons and hovers are bound by method
 * name, and the parts go to the game's components through Set under their field names. Ink builds
 * a whole ink window on a given component and is used twice, for the sea events screen and inside
 * the encounters screen, with a prefix keeping their object names apart. Textures painted by Fill
 * serve as the map's fog. SquadCard, together with the crew builder's ItemSlot and SailorPrefab,
 * gives cards and slots their buttons.
 */
using System.Collections.Generic;
using System.Linq;
using BranoTo;
using Combat.Naval;
using Encounters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Workplaces;
using WorldMap;

namespace Start
{
    // The world map with the travel setup, the ink windows (events at sea and the island encounters), the battle's
    // panel with the combat orders, and the report after a battle.
    internal sealed partial class GuiBuilder
    {
        /// <summary>
        /// The map is kept in _worldMap and is sized to 1920 by 1080 here, so its layout does not
        /// depend on the screen's own size.
        /// </summary>
        private void BuildWorldMap()
        {
            var map = _worldMap = Gui.Screen<GUIWorldMap>("WorldMap", _root, false, true);
            Transform t = map.transform;
            ((RectTransform)t).sizeDelta = new Vector2(1920, 1080);
            Close(map, "CloseMapButton");
            Button worldTab = Gui.Button("WorldMapTabButton", t, "World").OnClick(map, nameof(GUIWorldMap.OpenWorldMap));
            Button regionTab = Gui.Button("RegionMapTabButton", t, "Region").OnClick(map, nameof(GUIWorldMap.OpenRegionMap));
            // Each legend icon calls a map method named "LegendaryHover_" plus the legend, for
            // example LegendaryHover_Port, on both enter and exit. The two cases differ only by
            // the true and false values.
            foreach (string legend in new[] { "Quest", "POI", "Port", "Disembark", "Ship", "Repair", "Lootbox" })
                Gui.Image("Legend" + legend, t).OnHover(map, "LegendaryHover_" + legend, "LegendaryHover_" + legend, true, false);

            // The world: the regions, the ship's token, the selected region's info and the travel setup.
            CanvasGroup world = Gui.Group("WorldMapView", t, false);
            // The 1000 by 600 regions area holds the world ship token and the region copies the
            // map makes from the template below.
            RectTransform regions = Gui.Rect("Regions", world.transform, 1000, 600);
            RectTransform worldShip = Gui.Rect("WorldShip", regions, 40, 40);
            var region = Gui.Prefab<GUIRegion>("Region", false);
            Button regionButton = region.Add<Button>();
            region.Add<GuiCalls>();
            // One Image is both the button's target graphic and the region's _icon.
            region.Set("_rect", (RectTransform)region.transform).Set("_icon", regionButton.targetGraphic = region.Add<Image>())
                .Set("_text", Build.Text("RegionName", region.transform)).Set("_questCG", Gui.Group("RegionQuest", region.transform, false));
            regionButton.OnClick(region, nameof(GUIRegion.OnClick));
            Gui.Fill(region);

            // The region info panel is built once. Its travel button's tooltip is given the title
            // "Travel" and a text saying travel is blocked during a battle.
            var info = Build.AddUi<GUIRegionInfo>("RegionInfo", world.transform);
            Button travel = Gui.Button("TravelButton", info.transform, "Travel here").OnClick(info, nameof(GUIRegionInfo.OnTravelClick));
            // The feature entry is a bare object with a RectTransform. It gets an indexed image, a
            // name text and a tooltip, and goes to the info panel as its entry template.
            GameObject feature = Build.Prefab("RegionFeature", typeof(RectTransform));
            GuiIndexedName.Add(feature.AddComponent<Image>());
            Build.Text("RegionFeatureName", feature.transform);
            Gui.Tooltip("RegionFeatureTooltip", feature.transform);
            info.Set("_canvasGroup", info.Add<CanvasGroup>()).Set("_regionName", Build.Text("RegionInfoName", info.transform))
                .Set("_travelButton", travel).Set("_travelButtonTooltip", Gui.TooltipOn(travel, "Travel", "You can't travel during a battle"))
                .Set("_featureEntryPrefab", feature);
            Gui.Fill(info);

            // The region: its islands and markers under the fog, the ship on it.
            CanvasGroup regionView = Gui.Group("RegionMapView", t);
            // The region view nests mask, map, root and then objects and fog, all 1000 by 1000.
            // The fog is sized to match because Gui.Image is not given a size.
            RectTransform mask = Gui.Rect("RegionMapMask", regionView.transform, 1000, 1000);
            RectTransform regionMap = Gui.Rect("RegionMap", mask, 1000, 1000);
            RectTransform regionRoot = Gui.Rect("RegionRoot", regionMap, 1000, 1000);
            RectTransform objects = Gui.Rect("RegionObjects", regionRoot, 1000, 1000);
            Image fog = Gui.Image("Fog", regionRoot);
            fog.rectTransform.sizeDelta = new Vector2(1000, 1000);
            fog.material = new Material((Shader)null);
            // The ship token on the region map is 30 by 30. It holds the sprite, which in turn
            // holds a rotatable child.
            RectTransform shipRoot = Gui.Rect("PlayerShipOnMap", objects, 30, 30);
            RectTransform shipSprite = Gui.Rect("PlayerShipSprite", shipRoot, 30, 30);

            // Map markers light up yellow. The terrain template carries only a rect and an icon.
            var marker = Gui.Prefab<GUIMarkerSpotEntry_Map>("MapMarker", false);
            marker.Set("_rect", (RectTransform)marker.transform).Set("_icon", marker.Add<Image>()).Set("_highlightColor", Color.yellow);
            var terrain = Gui.Prefab<GUIRegionObject>("MapTerrain", false);
            terrain.Set("_rect", (RectTransform)terrain.transform).Set("_icon", terrain.Add<Image>());
            Gui.Fill(terrain);

            // The fog gets two painted textures: a 64 by 64 opaque dark blue default and an 8 by 8
            // fully transparent cutout. The tab buttons' images go to the map together with gray
            // as their inactive colour.
            map.Set("_mapHeader", Build.Text("MapHeader", t)).Set("_canvasRect", (RectTransform)t).Set("_maskRect", mask)
                .Set("_guiRegionInfo", info).Set("_worldObjectsRoot", regions).Set("_guiRegionPrefab", region)
                .Set("_worldMapCG", world).Set("_guiTravelSetup", TravelSetup(world.transform))
                .Set("_worldShipRect", worldShip).Set("_worldShipSprite", Gui.Image("WorldShipFlag", worldShip))
                .Set("_worldShipBackgroundSprite", Gui.Image("WorldShipBackground", worldShip))
                .Set("_playerTokenTooltip", Gui.Tooltip("WorldShipTooltip", worldShip))
                .Set("_playerShipRoot", shipRoot).Set("_playerShipSprite", shipSprite)
                .Set("_playerShipSpriteRotatable", Gui.Rect("PlayerShipSpriteRotatable", shipSprite, 30, 30))
                .Set("_playerRegionTokenTooltip", Gui.Tooltip("PlayerShipOnMapTooltip", shipRoot))
                .Set("_regionMapCG", regionView).Set("_regionMapRect", regionMap).Set("_regionRootRect", regionRoot).Set("_regionObjectsRoot", objects)
                .Set("_guiRegionObjectPrefab", terrain).Set("_guiMarkerSpotEntryMapPrefab", marker)
                .Set("_shipPathRenderer", Build.AddUi<UILineRendererMC>("ShipPath", objects))
                .Set("_fogDefaultTexture", Fill(new Texture2D(64, 64), new Color(0.1f, 0.1f, 0.2f, 1f)))
                .Set("_fogCutoutTexture", Fill(new Texture2D(8, 8), new Color(0, 0, 0, 0)))
                .Set("_fogImage", fog)
                .Set("_worldMapButtonImage", worldTab.GetComponent<Image>()).Set("_regionMapButtonImage", regionTab.GetComponent<Image>())
                .Set("_mapButtonInactiveColor", Color.gray);
        }

        /// <summary>
        /// Paints every pixel one colour by building an array of width times height copies, for
        /// example 4096 for 64 by 64. Apply uploads the pixels so the texture can be drawn. The
        /// same texture is returned so the call can sit inside a Set chain.
        /// </summary>
        private static Texture2D Fill(Texture2D texture, Color color)
        {
            texture.SetPixels(Enumerable.Repeat(color, texture.width * texture.height).ToArray());
            texture.Apply();
            return texture;
        }

        // Before a voyage to another region: ration and working mode for the way, its effects and issues, then its progress.
        private GUITravelSetup TravelSetup(Transform parent)
        {
            // The travel panel has two groups, setup and progress, both built with false.
            var travel = Gui.Panel<GUITravelSetup>("TravelSetup", parent, true);
            Transform t = travel.transform;
            CanvasGroup setup = Gui.Group("TravelInfo", t, false);
            CanvasGroup progress = Gui.Group("TravelProgress", t, false);
            // Returns the button's game object because the start and continue fields are handed
            // game objects rather than buttons.
            GameObject Action(string name, Transform under, string label, string method) =>
                Gui.Button(name, under, label).OnClick(travel, method).gameObject;

            var note = Gui.Prefab<GUITravelNote>("TravelNote", false);
            note.Set("_text", Build.Text("TravelNoteText", note.transform)).Set("_effectColor", Color.green).Set("_issueColor", Color.red);
            Gui.Fill(note);

            Button ration = Gui.Button("TravelRationButton", setup.transform).OnClick(travel, nameof(GUITravelSetup.OnRationModeClick));
            Button working = Gui.Button("TravelWorkingModeButton", setup.transform).OnClick(travel, nameof(GUITravelSetup.OnWorkingModeClick));
            Gui.Button("TravelCrewButton", setup.transform, "Crew").OnClick(travel, nameof(GUITravelSetup.OpenCrewView));
            // Cancel calls OnTravelSetupShow with false.
            Gui.Button("CancelTravelButton", setup.transform, "Cancel").OnClick(travel, nameof(GUITravelSetup.OnTravelSetupShow), false);
            // The cancel button is found again with transform.Find by the name it was given above,
            // so both names must stay the same. The mode buttons carry their own texts, and their
            // icons are the buttons' images.
            travel.Set("_travelInfoCG", setup).Set("_travelProgressCG", progress)
                .Set("_header", Build.Text("TravelHeader", setup.transform))
                .Set("_rationModeIcon", ration.GetComponent<Image>()).Set("_rationModeTooltip", Gui.TooltipOn(ration))
                .Set("_rationModeText", Build.Text("TravelRationText", ration.transform))
                .Set("_workingModeIcon", working.GetComponent<Image>()).Set("_workingModeTooltip", Gui.TooltipOn(working))
                .Set("_workingModeText", Build.Text("TravelWorkingModeText", working.transform))
                .Set("_effectsNotesRoot", Gui.Rect("TravelEffects", setup.transform)).Set("_issuesNotesRoot", Gui.Rect("TravelIssues", setup.transform))
                .Set("_startTravelButton", Action("StartTravelButton", setup.transform, "Set sail", nameof(GUITravelSetup.StartTravel)))
                .Set("_cancelTravelButton", setup.transform.Find("CancelTravelButton").gameObject)
                .Set("_continueTravelButton", Action("ContinueTravelButton", progress.transform, "Continue", nameof(GUITravelSetup.ContinueTravel)))
                .Set("guiTravelNotePrefab", note)
                .Set("_travelProgressBar", Gui.Image("TravelProgressBar", progress.transform))
                .Set("_travelToText", Build.Text("TravelToText", progress.transform)).Set("_daysLeft", Build.Text("TravelDaysLeft", progress.transform));
            return Gui.Fill(travel);
        }

        // An ink window: the story text, the choices (click, or the number keys), the encounter's header.
        private static T Ink<T>(T ink, string prefix) where T : GUIInk
        {
            // The prefix starts every object name, so the two ink windows get names such as
            // "InkChoice" and "EncounterChoice".
            Transform t = ink.transform;
            // The choice template's button highlights on hover the same way a sailor entry does,
            // with ToggleHighlight for both enter and exit.
            var choice = Gui.Prefab<GUIInkChoice>(prefix + "Choice", false);
            Button button = choice.Add<Button>();
            choice.Add<GuiCalls>();
            TextMeshProUGUI text = Build.Text(prefix + "ChoiceText", choice.transform);
            button.targetGraphic = choice.Add<Image>();
            button.OnClick(choice, nameof(GUIInkChoice.OnClick))
                .OnHover(choice, nameof(GUIInkChoice.ToggleHighlight), nameof(GUIInkChoice.ToggleHighlight), true, false);
            // The skill check's icons (who checks, and the action or skill), and its tooltip with the chance while hovered.
            var tooltip = Gui.Fill(Build.AddUi<InkSkillCheckTooltip>(prefix + "SkillCheckTooltip", choice.transform), null);
            // The skill check icons are the nine keys listed, each built by InkIcons.
            var skillCheck = Build.AddUi<InkSkillCheckInChoice>(prefix + "SkillCheck", choice.transform)
                .Set("_sprites", InkIcons("actor", "foragers", "crew", "best_sailor", "fitness", "combat", "perception", "marksmanship", "harvest_wood"));
            // Hovering the skill check shows the tooltip, and leaving it hides it.
            Gui.Fill(skillCheck).OnHover(tooltip, nameof(InkSkillCheckTooltip.Show), nameof(InkSkillCheckTooltip.Hide));
            // The choice text gets its own GUITextMeshProTooltip. The choice turns from white to
            // yellow text when selected.
            choice.Set("_text", text).Set("_canvasGroup", choice.Add<CanvasGroup>())
                .Set("_textMeshProTooltips", new[] { Gui.Fill(text.gameObject.AddComponent<GUITextMeshProTooltip>()).Set("_text", text) })
                .Set("_defaultTextColor", Color.white).Set("_selectedTextColor", Color.yellow)
                .Set("_tooltipRef", tooltip).Set("_skillCheckRef", skillCheck);
            Gui.Fill(choice);

            // The story scrolls in a ScrollRectFix whose content holds the past story first and
            // then the current story.
            var scroll = Build.AddUi<ScrollRectFix>(prefix + "StoryScroll", t);
            scroll.content = Gui.Rect(prefix + "StoryContent", scroll.transform);
            TextMeshProUGUI past = Build.Text(prefix + "PastStory", scroll.content);
            TextMeshProUGUI current = Build.Text(prefix + "Story", scroll.content);
            // The window's own icon keys are only "talk" and "axe". The intro group uses
            // Gui.Group's default, while the encounter group is built with false. Both story texts
            // get a GUITextMeshProTooltip.
            ink.Set("_inkIconsKeys", InkIcons("talk", "axe")).Set("_choicePrefab", choice).Set("_choicesRoot", Gui.Rect(prefix + "Choices", t))
                .Set("_headerText", Build.Text(prefix + "Header", t)).Set("_descriptionText", Build.Text(prefix + "Description", t))
                .Set("_pastStoryText", past).Set("_currentStoryText", current).Set("_scrollRect", scroll)
                .Set("_guiTextMeshProTooltips", new[] { past, current }.Select(x => Gui.Fill(x.gameObject.AddComponent<GUITextMeshProTooltip>()).Set("_text", x)).ToArray())
                .Set("_introCanvasGroup", Gui.Group(prefix + "Intro", t)).Set("_encounterCanvasGroup", Gui.Group(prefix + "Encounter", t, false))
                .Set("_completedMarkRef", Build.Text(prefix + "Completed", t, "Completed").gameObject);
            return Gui.Fill(ink);
        }

        // The icons that a choice's markup names, with their tooltips.
        private static List<InkIconKey> InkIcons(params string[] keys) =>
            keys.Select(key => new InkIconKey().Set("_key", key).Set("_sprite", Build.BlankSprite(key)).Set("_tooltip", key.Replace('_', ' '))).ToList();

        // The ink events that happen at sea (and on the way between regions).
        private void BuildInkEvents() => _inkEvents = Ink(Gui.Screen<GUIInk>("InkEvent", _root, false), "Ink");

        // An island's encounters: the chains of encounters on the island's picture, the ship to return to, the squad of
        // foragers with their items, and the ink tablet where an encounter plays.
        private void BuildEncounters()
        {
            // The island screen holds a return-to-ship gizmo, an encounter chain template, sailor
            // card templates, a scrolling picture, its own ink window and the squad list.
            var e = Gui.Screen<GUIEncounters>("Encounters", _root, false);
            Transform t = e.transform;
            var ship = Build.AddUi<ShipInEncounterGizmo>("ReturnToShipButton", t);
            Button shipButton = ship.Add<Button>();
            ship.Add<GuiCalls>();
            // The gizmo's RectTransform property is assigned directly rather than through Set.
            ship.RectTransform = (RectTransform)ship.transform;
            ship.Set("_button", shipButton).Set("_icon", shipButton.targetGraphic = ship.Add<Image>())
                .Set("_name", Build.Text("ReturnToShipLabel", ship.transform, "Return to the ship"));
            // Clicking the ship calls ReturnToShip on the encounters screen, not on the gizmo.
            shipButton.OnClick(e, nameof(GUIEncounters.ReturnToShip));
            Gui.Fill(ship);

            // The encounter entry template goes into the chain template, which the encounters
            // screen receives to copy.
            var entry = Gui.Prefab<GUIEncounterEntry>("Encounter", false);
            Button entryButton = entry.Add<Button>();
            entry.Add<GuiCalls>();
            entry.Set("_button", entryButton).Set("_icon", entryButton.targetGraphic = entry.Add<Image>())
                .Set("_name", Build.Text("EncounterName", entry.transform));
            entryButton.OnClick(entry, nameof(GUIEncounterEntry.OnClick))
                .OnHover(entry, nameof(GUIEncounterEntry.Hover), nameof(GUIEncounterEntry.UnHover));
            Gui.Fill(entry);
            var chain = Gui.Prefab<GUIEncountersChain>("EncounterChain", false);
            chain.Set("guiEncounterPrefab", entry);
            Gui.Fill(chain);

            // The plain card gets only a button through SquadCard. The squad card first gets two
            // item slots, whose clicks go to each slot's OnLeftClick.
            var card = SquadCard(Gui.Prefab<GUIEncounterSailorCard>("SailorCard", false));
            var squadCard = Gui.Prefab<GUIEncounterSailorCardSquad>("SquadSailorCard", false);
            squadCard.Set("_itemFirst", ItemSlot(Build.AddUi<GUIEncounterItemSlot>("FirstItem", squadCard.transform), nameof(GUIEncounterItemSlot.OnLeftClick)))
                .Set("_itemSecond", ItemSlot(Build.AddUi<GUIEncounterItemSlot>("SecondItem", squadCard.transform), nameof(GUIEncounterItemSlot.OnLeftClick)));
            SquadCard(squadCard);

            // The scroll content is 1920 by 1080 and carries the island's background image.
            var scroll = Build.AddUi<ScrollRect>("EncountersScroll", t);
            scroll.content = Gui.Rect("EncountersContent", scroll.transform, 1920, 1080);
            // The encounter ink window uses the "Encounter" prefix. Its CanvasGroup is handed over
            // as the ink tablet's group.
            GUIInk ink = Ink(Gui.Panel<GUIInk>("EncounterInk", t, false), "Encounter");
            CanvasGroup squad = Gui.Group("Squad", t, false);
            e.Set("_bg", Gui.Image("EncounterBackground", scroll.content)).Set("_shipInEncounter", ship)
                .Set("encountersChainPrefab", chain).Set("_scroll", scroll).Set("_scrollableRoot", scroll.content)
                .Set("_inkTabletCG", ink.GetComponent<CanvasGroup>()).Set("_sailorsListCG", squad)
                .Set("_guiEncounterSailorCardPrefab", card).Set("_guiInk", ink)
                .Set("_guiEncounterSailorCardSquadPrefab", squadCard).Set("_sailorsSquadListRoot", Gui.Rect("SquadList", squad.transform));
            Gui.Fill(e);
        }

        /// <summary>
        /// Gives a sailor card an image button whose click calls its OnLeftClick.
        /// </summary>
        private static T SquadCard<T>(T card) where T : GUIEncounterSailorCard
        {
            Button button = card.Add<Button>();
            card.Add<GuiCalls>();
            button.targetGraphic = card.Add<Image>();
            button.OnClick(card, nameof(GUIEncounterSailorCard.OnLeftClick));
            return Gui.Fill(card);
        }

        // The battle's panel: the guns' reloading, the ammunition, the aim and distance, the enemies' hulls and the orders.
        private void BuildCombat()
        {
            var combat = Gui.Screen<GUICombat>("Combat", _root, false);
            Transform t = combat.transform;
            // The ammo buttons step to the next or the previous ammunition.
            Gui.Button("NextAmmoButton", t, ">").OnClick(combat, nameof(GUICombat.ChooseNextAmmo));
            Gui.Button("PreviousAmmoButton", t, "<").OnClick(combat, nameof(GUICombat.ChoosePreviousAmmo));
            // The enemy hull template shows the ship's name and hull. GUIEnemiesSystems receives
            // it as its template.
            var enemyHull = Gui.Prefab<GUIEnemyHull>("EnemyHull", false);
            CanvasGroup enemyGroup = enemyHull.Add<CanvasGroup>();
            enemyHull.Set("_canvasGroup", enemyGroup).Set("VisualsRect", (RectTransform)enemyHull.transform)
                .Set("_shipName", Build.Text("EnemyShipName", enemyHull.transform)).Set("_hullText", Build.Text("EnemyHullText", enemyHull.transform));
            Gui.Fill(enemyHull);
            var enemies = Build.AddUi<GUIEnemiesSystems>("Enemies", t).Set("_enemySystemsPrefab", enemyHull);
            Gui.Fill(enemies);
            // Six reloading images and six ready images are made, named 1 to 6, so list position i
            // holds the image named i + 1.
            combat.Set("_cannonsReloadingImages", Enumerable.Range(1, 6).Select(i => Gui.Image("CannonReloading" + i, t)).ToList())
                .Set("_cannonsShootState", Enumerable.Range(1, 6).Select(i => Gui.Image("CannonReady" + i, t)).ToList())
                .Set("_guiEnemiesSystems", enemies)
                .Set("_targetRelativeToBattertAccuracyText", Build.Text("AngleAccuracyText", t))
                .Set("_distanceToTargetText", Build.Text("DistanceToTargetText", t)).Set("_ammoLeftText", Build.Text("AmmoLeftText", t));
            Gui.Fill(combat);

            // The combat order template has a button whose background is its image. The background
            // turns yellow while the order is active.
            var order = Gui.Prefab<ActivateCombatOrderButton>("CombatOrder", false);
            Button orderButton = order.Add<Button>();
            order.Add<GuiCalls>();
            order.Set("_button", orderButton).Set("_background", orderButton.targetGraphic = order.Add<Image>())
                .Set("_orderTooltip", Gui.TooltipOn(order)).Set("_activeBackgroundColor", Color.yellow);
            orderButton.OnClick(order, nameof(ActivateCombatOrderButton.OnClick));
            Gui.Fill(order);
            // The orders list lives under the combat screen, and its buttons come from the order
            // template into the CombatOrdersPanel rect.
            Build.AddUi<CombatOrdersGUI>("CombatOrders", t).Set("_activateCombatOrderButtonPrefab", order)
                .Set("_buttonsSelectPanel", Gui.Rect("CombatOrdersPanel", t));
        }

        // After a battle: the statistics of both sides, the loot, the sailors in the water to take aboard.
        private void BuildPostCombat()
        {
            // The post-battle report has three whole-crew buttons: take all aboard, leave all, and
            // okay.
            var post = Gui.Screen<GUIPostCombat>("PostCombat", _root, false);
            Transform t = post.transform;
            Gui.Button("AllToShipButton", t, "Take all aboard").OnClick(post, nameof(GUIPostCombat.AllSailorsToShip));
            Gui.Button("AllToWaterButton", t, "Leave all").OnClick(post, nameof(GUIPostCombat.AllSailorsToWater));
            Gui.Button("PostCombatOkayButton", t, "Okay").OnClick(post, nameof(GUIPostCombat.Okay));
            // The loot entry template shows only an amount.
            var loot = Gui.Prefab<GUILootEntry>("LootEntry", false);
            loot.Set("_amount", Build.Text("LootAmount", loot.transform));
            Gui.Fill(loot);
            post.Set("_lootEntryPrefab", loot)
                .Set("_guiSailorPortraitPrefab", SailorPrefab<GUISailorInteractablePostCombat>("SailorInWater"));
            Gui.Fill(post);
        }
    }
}
