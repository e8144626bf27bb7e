/*
 * Runs the in-game pause menu and saving. Show records the pause state and game mode, pauses
 * through GameTimeUI, switches to GameMenu mode and raises OnMenuShown. Hide restores both and
 * raises OnMenuHidden. SaveGame also runs on each GameTime.OnDayPassed after Init and starts a
 * one-second fake progress bar when it saves.
 */
using System;
using SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMenu : ScreenGUI
{
    public static event Action OnMenuShown;
    public static event Action OnMenuHidden;

    [SerializeField] private CanvasGroup _menuCanvasGroup;
    [SerializeField] private SceneReference _mainMenu;
    [SerializeField] private SettingsGUI _settings;
    [SerializeField] private UnityEngine.UI.Image _saveButtonRef;
    [SerializeField] private UnityEngine.UI.Button _saveButton;
    [SerializeField] private CanvasGroup _settingsCanvasGroup;
    [SerializeField] private CanvasGroup _saveFakeBarCanvasGroup;
    [SerializeField] private UnityEngine.UI.Image _saveFakeBarFill;
    private float _saveFakeProcessDuration = 1f;

    /// <summary>
    /// Lets Hide restore the pause state, so closing the menu does not unpause a game that was
    /// paused before it opened.
    /// </summary>
    private bool _wasPausedOnShow;
    private SaveSystemCore _saveSystemCore;
    private GameTimeUI _gameTimeUI;
    private World.TravelSystem _travelSystem;
    /// <summary>
    /// The mode before the last Show; it is set only there, so it also gates day-passed saves after
    /// the menu closes.
    /// </summary>
    private Game.GameModeID _prevGameMode;

    public void Init(SaveSystemCore saveSystemCore, GameTimeUI gameTimeUI, World.TravelSystem travelSystem)
    {
        _saveSystemCore = saveSystemCore;
        _gameTimeUI = gameTimeUI;
        _travelSystem = travelSystem;

        // Each Init call adds another subscription, and OnDestroy removes one.
        GameTime.OnDayPassed += SaveGame;
    }

    public override void Show()
    {
        base.Show();
        _wasPausedOnShow = GameTimeManager.Me.GameIsPaused;
        _menuCanvasGroup.SetVisibility(true);
        _gameTimeUI.SetPauseModeByMenu(true);

        _prevGameMode = Game.GameMode.Me.GameModeID;
        // Saving is disabled while travelling or when the menu opened over the Ink mode.
        _saveButton.interactable = !_travelSystem.IsTravelling.Value && _prevGameMode != Game.GameModeID.Ink;
        Game.GameMode.Me.SwitchGameMode(Game.GameModeID.GameMenu);

        OnMenuShown?.Invoke();
    }

    public override void Hide()
    {
        base.Hide();
        _menuCanvasGroup.SetVisibility(false);
        CloseSettings();
        _gameTimeUI.SetPauseModeByMenu(_wasPausedOnShow);
        Game.GameMode.Me.SwitchGameMode(_prevGameMode);
        
        OnMenuHidden?.Invoke();
    }

    public void CloseSettings()
    {
        _settingsCanvasGroup.SetVisibility(false);
    }

    /// <summary>
    /// With fromGameMenu false, it only loads the main menu scene, skipping both save and Hide.
    /// </summary>
    public void BackToMainMenu(bool fromGameMenu = true)
    {
        if (fromGameMenu) 
        {
            if (!_travelSystem.IsTravelling.Value && _prevGameMode != Game.GameModeID.Ink)
            {
                SaveGame();
            }
            Hide();
        }

        SceneManager.LoadScene(_mainMenu);
    }

    public void QuitGame()
    {
        if (!_travelSystem.IsTravelling.Value && _prevGameMode != Game.GameModeID.Ink)
        {
            SaveGame();
        }
        Application.Quit();
    }

    public void SaveGame()
    {
        if (_saveSystemCore == null)
        {
            _saveSystemCore = FindObjectOfType<SaveSystemCore>();
        }

        // Checking both the pre-menu and current mode covers saves from inside the menu, where the
        // current mode is GameMenu, and day-passed saves outside it.
        if (_travelSystem.IsTravelling.Value || _prevGameMode == Game.GameModeID.Ink || Game.GameMode.Me.GameModeID == Game.GameModeID.Ink || _prevGameMode == Game.GameModeID.EndGameScreen || Game.GameMode.Me.GameModeID == Game.GameModeID.EndGameScreen)
        {
            return;
        }

        _saveSystemCore.SaveData();
        StartCoroutine(SaveFakeCoroutine());
    }

    /// <summary>
    /// Fills the bar from 0 to 1 over _saveFakeProcessDuration seconds of Time.deltaTime, hiding
    /// the save button image meanwhile, independent of SaveData.
    /// </summary>
    private System.Collections.IEnumerator SaveFakeCoroutine()
    {
        var t = 0f;
        _saveFakeBarCanvasGroup.SetVisibility(true);
        _saveButtonRef.enabled = false;
        while (t < _saveFakeProcessDuration)
        {
            t += Time.deltaTime;
            _saveFakeBarFill.fillAmount = t / _saveFakeProcessDuration;
            yield return null;
        }
        _saveFakeBarCanvasGroup.SetVisibility(false);
        _saveButtonRef.enabled = true;
    }

    public void SaveSettings()
    {
        if (_saveSystemCore == null)
        {
            _saveSystemCore = FindObjectOfType<SaveSystemCore>();
        }

        _saveSystemCore.SaveSettings();
        _menuCanvasGroup.SetVisibility(true);
    }

    public void ShowSettings()
    {
        _menuCanvasGroup.SetVisibility(false);
        _settingsCanvasGroup.SetVisibility(true);
    }

    protected void OnDestroy() {
        // Removes the static subscription so passing days stop calling SaveGame on a destroyed
        // menu.
        GameTime.OnDayPassed -= SaveGame;
    }
}
