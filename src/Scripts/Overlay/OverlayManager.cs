/*
 * Opens and closes overlay windows from hotkeys and button requests. OverlayWindow entries set in
 * the inspector pair a WindowID and screen with hotkeys, a game-mode mask and a flag to hide other
 * windows first. Screens register while open through AddManagedScreen and RemoveManagedScreen,
 * forming an ordered list that the close hotkey pops from the end. Init supplies the travel system
 * and finds the game menu entry, and Update does nothing until Init has run. Both journal IDs map
 * to a GUICaptainJournal and select a tab on it before toggling.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaNex;
using Quests;
using UnityEngine;
using World;

namespace Overlay
{
    public class OverlayManager : MonoBehaviour
    {
        [SerializeField] private OverlayWindow[] _windows;
        [SerializeField] private KeyCode _closeLastWindowHotkey = KeyCode.Escape;
        /// <summary>
        /// Holds open managed screens in the order they were added; the close hotkey hides the last
        /// one first.
        /// </summary>
        [SerializeField] private List<ScreenGUI> _openedManagedScreens = new List<ScreenGUI>();
        
        private OverlayWindow _gameMenu;
        private TravelSystem _travelSystem;
        private bool _overlayOpened;
        private bool _isInitialized;
        
        public OverlayWindow[] Windows => this._windows;

        public void Init(TravelSystem travelSystem)
        {
            this._travelSystem = travelSystem;
            this._gameMenu = this._windows.FirstOrDefault(t => t.WindowID == WindowID.GameMenu);
            this._isInitialized = true;
        }
        
        private void Update()
        {
            if (!this._isInitialized)
            {
                return;
            }

            // The close hotkey is ignored while travelling. When it hides a screen, the rest of
            // the frame is skipped; with nothing to close, the key falls through to the window
            // hotkeys.
            if (Input.GetKeyDown(this._closeLastWindowHotkey) 
            && !this._travelSystem.IsTravelling.Value 
            && this.CloseLastOpenedWindow())
            {
                return;
            }
            // Hotkeys are blocked while the game menu is open or on the end game screen. Init
            // expects a GameMenu entry, because it is read here every frame.
            if (this._gameMenu.Window.IsActive || Game.GameMode.Me.GameModeID is Game.GameModeID.EndGameScreen) 
            {
                return;
            }

            foreach (OverlayWindow overlayWindow in _windows)
            {
                foreach (KeyCode keyCode in overlayWindow.KeyCodes)
                {
                    if (Input.GetKeyDown(keyCode) && 
                        overlayWindow.GameModeSuited())
                    {
                        var windowToggle = overlayWindow.Window.IsActive;
                        // For the journal IDs, windowToggle instead records whether the requested
                        // tab was already showing, read before the tab is switched.
                        if (overlayWindow.WindowID  == WindowID.Quests)
                        {
                            GUICaptainJournal cJournal = overlayWindow.Window as GUICaptainJournal;
                            windowToggle = cJournal.CurrentTabID == CaptainJournalTabID.Quests;
                            cJournal.SetActiveTab(CaptainJournalTabID.Quests);
                        }
                        if (overlayWindow.WindowID  == WindowID.CaptainJournal)
                        {
                            GUICaptainJournal cJournal = overlayWindow.Window as GUICaptainJournal;
                            windowToggle = cJournal.CurrentTabID == CaptainJournalTabID.Info;
                            cJournal.SetActiveTab(CaptainJournalTabID.Info);
                        }

                        // When the flag is set, outside travel and while TravelData.CanDoRecalc is
                        // false, every managed screen is hidden first; the target itself is spared
                        // only when windowToggle is true.
                        if (overlayWindow.HideAllOpenedWindows 
                            && !this._travelSystem.IsTravelling.Value 
                            && !this._travelSystem.TravelData.CanDoRecalc)
                        {
                            this.HideAllManagedWindows(windowToggle ? overlayWindow.Window : null);
                        }
                        this.ToggleWindow(overlayWindow.Window);
                        // Leaves only this window's key list; other windows' hotkeys are still
                        // checked in the same frame.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the most recently added managed screen, if any, and reports whether it did so that
        /// Update can consume the key press.
        /// </summary>
        private bool CloseLastOpenedWindow()
        {
            ScreenGUI last = Extensions.Last(this._openedManagedScreens, null);
            if (last)
            {
                last.Hide();
                return true;
            }
            return false;
        }

        public void AddManagedScreen(ScreenGUI screenGUI)
        {
            // Duplicates are ignored, and re-adding an open screen keeps its original place in the
            // order.
            if (!this._openedManagedScreens.Contains(screenGUI))
            {
                this._openedManagedScreens.Add(screenGUI);
            }
        }

        public void RemoveManagedScreen(ScreenGUI screenGUI)
        {
            this._openedManagedScreens.Remove(screenGUI);
        }

        private void HideAllManagedWindows(ScreenGUI except)
        {
            // Walks backward so that entries removed at or after the current index during Hide do
            // not cause others to be skipped. A null except hides every screen.
            for (int i = this._openedManagedScreens.Count - 1; i >= 0; i--)
            {
                if (!except || except != this._openedManagedScreens[i])
                {
                    this._openedManagedScreens[i].Hide();
                }
            }
        }

        /// <summary>
        /// Used by WindowToggleButton. Unknown IDs are ignored, and no game-mode, travel or
        /// hide-all checks are made here.
        /// </summary>
        public void ToggleWindow(WindowID windowID)
        {
            OverlayWindow overlayWindow = this._windows.FirstOrDefault(t => t.WindowID == windowID);
            if (overlayWindow == null)
            {
                return;
            }

            if (overlayWindow.WindowID  == WindowID.Quests)
            {
                ((GUICaptainJournal)overlayWindow.Window).SetActiveTab(CaptainJournalTabID.Quests);
            }

            if (overlayWindow.WindowID  == WindowID.CaptainJournal)
            {
                ((GUICaptainJournal)overlayWindow.Window).SetActiveTab(CaptainJournalTabID.Info);
            }

            this.ToggleWindow(overlayWindow.Window);
        }

        private void ToggleWindow(ScreenGUI screen)
        {
            if (!screen.IsActive)
            {
                screen.Show();
            }
            else
            {
                screen.Hide();
            }
        }
    }

    [System.Serializable]
    public class OverlayWindow
    {
        [SerializeField] private KeyCode[] _keyCodes;
        [SerializeField] protected Game.GameModeID _gameModeID = Game.GameModeID.Sailing;
        
        [field: SerializeField] public WindowID WindowID { get; private set; }
        [field: SerializeField] public ScreenGUI Window { get; private set; }
        
        public KeyCode[] KeyCodes => this._keyCodes;
        /// <summary>
        /// Uses the same flag-mask test as WindowToggleButton: true when the current mode's flag is
        /// in _gameModeID.
        /// </summary>
        public bool GameModeSuited() => this._gameModeID.HasFlag(Game.GameMode.Me.GameModeID);
        [field: SerializeField] public bool HideAllOpenedWindows { get; private set; }
    }
}
