/*
 * Builds the game scene's GUI in one pass. An inactive root named GUI gets an event system, the
 * GUI hub and the overlay manager, then each GUI section is built under it in a fixed order, with
 * the draggables canvas last. Only after that are the hub's fields and the overlay's window list
 * filled from the builder's fields. The root is switched on at the end, so every component wakes
 * with its references in place.
 */
using BranoTo;
using CaptainSkills;
using Crew.View;
using Game;
using Overlay;
using Quests;
using ShipResources;
using Tile;
using UIEventsTasks;
using UnityEngine;
using UnityEngine.EventSystems;
using Workplaces;
using WorldMap;

namespace Start
{
    public static partial class MainScene
    {
        // The game scene's GUI: the canvases and GUI components that SceneEntryPoint finds and initialises.
        static partial void BuildGui(GameData data) => new GuiBuilder().Run();
    }

    // Builds the GUI under one root that stays inactive while it is built, so that Awake and OnEnable see the fields set,
    // as when a scene loads.
    internal sealed partial class GuiBuilder
    {
        private Transform _root;
        private Data.Resourcer _resourcer;
        private Workplace[] _shipWorkplaces;

        private GUIHub _hub;
        private OverlayManager _overlay;
        private GameMenu _gameMenu;
        private GameTimeUI _gameTime;
        private GUITopPanel _topPanel;
        private CharacterWindow _characterWindow;
        private CrewView _crewView;
        private GUIWorldMap _worldMap;
        private GUICaptainJournal _journal;
        private GUICaptainSkills _captainSkills;
        private ShipResourcesGUI _shipResources;
        private GUIInk _inkEvents;
        private GUIEvents _events;
        private GUITileTransition _tileTransition;
        private Canvas _draggables;

        public void Run()
        {
            GameObject root = Build.Ui("GUI", null);
            root.SetActive(false);
            _root = root.transform;
            _resourcer = Object.FindObjectOfType<Data.Resourcer>(true);
            // Includes inactive objects. When no PlayerShipRefs exists, the ?. yields null and the
            // ?? falls back to an empty array, so _shipWorkplaces is never null.
            _shipWorkplaces = Object.FindObjectOfType<Ship.PlayerShipRefs>(true)?.GetComponentsInChildren<Workplace>(true) ?? new Workplace[0];

            GameObject eventSystem = Build.Ui("EventSystem", _root);
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<MLInputModule>();
            _hub = root.AddComponent<GUIHub>();
            _overlay = Build.Add<OverlayManager>("OverlayManager", _root);

            BuildHud();
            BuildCharacterWindow();
            BuildCrewView();
            BuildWorldMap();
            BuildCaptainSkills();
            BuildCaptainJournal();
            BuildShipResources();
            BuildInkEvents();
            BuildEncounters();
            BuildCombat();
            BuildPostCombat();
            BuildGameMenu();
            BuildScore();
            BuildTileTransition();
            BuildTrade();
            BuildTutorialPointers();
            _draggables = Gui.Canvas("DraggableObjectsHolder", _root);

            // The wiring comes after every Build step and the draggables canvas, so it passes the
            // fields as those steps left them. The cursor list is empty and the default cursor is
            // a blank 4 x 4 texture.
            _hub.Set("_rect", (RectTransform)_root)
                .Set("_gameMenu", _gameMenu)
                .Set("_guiTileTransition", _tileTransition)
                .Set("guiEvents", _events)
                .Set("_guiInkEvents", _inkEvents)
                .Set("_characterGUI", _characterWindow)
                .Set("_draggableObjectsHolder", _draggables)
                .Set("_crewView", _crewView)
                .Set("GuiTopPanel", _topPanel)
                .Set("_hoverableCursors", new Hoverable.HoverableCursor[0])
                .Set("_defaultCursor", new Texture2D(4, 4))
                .Set("_tutorialPointersHandlerPrefab", Gui.Prefab<UITutorial.GUITutorialPointersHandler>("TutorialPointers"));

            // GameModeID values are combined with |: atSea allows a window both while sailing and
            // in battle, and the game menu adds battle end, travel and ink on top.
            const GameModeID atSea = GameModeID.Sailing | GameModeID.Battle;
            // Each entry opens on its one key. Every window except the game menu is set to hide
            // all opened windows. Journal and Quests share the same journal screen under two IDs
            // and two keys.
            _overlay.Set("_windows", new[]
            {
                Window(WindowID.GameMenu, _gameMenu, atSea | GameModeID.BattleEnd | GameModeID.Travel | GameModeID.Ink, false, KeyCode.Escape),
                Window(WindowID.Map, _worldMap, atSea, true, KeyCode.M),
                Window(WindowID.CaptainJournal, _journal, GameModeID.Sailing, true, KeyCode.J),
                Window(WindowID.Quests, _journal, GameModeID.Sailing, true, KeyCode.Q),
                Window(WindowID.Crew, _crewView, atSea, true, KeyCode.C),
                Window(WindowID.ShipResources, _shipResources, atSea, true, KeyCode.I),
            });

            root.SetActive(true);
        }

        /// <summary>
        /// Fills a fresh OverlayWindow by field name and returns it for the window list.
        /// </summary>
        private static OverlayWindow Window(WindowID id, ScreenGUI window, GameModeID modes, bool hideOthers, KeyCode key) =>
            new OverlayWindow().Set("_keyCodes", new[] { key }).Set("_gameModeID", modes).Set("WindowID", id).Set("Window", window)
                .Set("HideAllOpenedWindows", hideOthers);
    }
}
