/*
 * Shows the day counter, a day-progress bar and the pause and speed controls for game time. Init
 * stores the travel system, world map and crew view that are used to block input. It also hooks
 * two static events and two reactive values of GameTimeManager. OnDisable removes the static
 * hooks, while the reactive subscriptions end together with the object. Keys and button clicks all
 * route to GameTimeManager and are refused while the ship is travelling. Pausing is also refused
 * while the world map or crew view is open.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameTimeUI : ScreenGUI
{
    [SerializeField]
    private TextMeshProUGUI _daysCount;
    [SerializeField]
    private Image _dayProgress;
    [SerializeField]
    private GameTimeGUIIcon[] _gameTimeIcons;
    [SerializeField]
    private GameTimeGUIIcon _pauseButton;
    [SerializeField]
    private GameObject _pauseImageGO;
    [SerializeField]
    private Tooltip _dayTooltip;

    private World.TravelSystem _travelSystem;
    private WorldMap.GUIWorldMap _guiWorldMap;
    private Crew.View.CrewView _crewView;
    public void Init(World.TravelSystem travelSystem, WorldMap.GUIWorldMap guiWorldMap, Crew.View.CrewView crewView)
    {
        _travelSystem = travelSystem;
        _guiWorldMap = guiWorldMap;
        _crewView = crewView;

        GameTimeManager.OnGamePauseToggle += OnPausedToggle;
        GameTime.OnDayPassed += OnDayPassed;

        // Speed changes that arrive while paused are skipped, so the icons stay cleared.
        // OnPausedToggle redraws them from the current speed when the game unpauses.
        GameTimeManager.Me.CurrentGameTimeSpeed.Subscribe(x => 
        {
            if (!GameTimeManager.Me.GameIsPaused)
            {
                OnGameSpeedChanged(x);
            }
        }).AddTo(this);

        GameTimeManager.Me.DayClockValueNormalized.Subscribe(OnDayProgress).AddTo(this);
        // Sets the day text once at start, because OnDayPassed fires only when later days pass.
        SetDay(GameTimeManager.Me.GameTime.Day);
    }

    /// <summary>
    /// Because removal happens here, Init must run again after the object is re-enabled before the
    /// static handlers are active again.
    /// </summary>
    private void OnDisable()
    {
        GameTimeManager.OnGamePauseToggle -= OnPausedToggle;
        GameTime.OnDayPassed -= OnDayPassed;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
            GameSpeedHigher();
        if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
            GameSpeedLower();
        // Space toggles pause only in sailing, battle and battle-end modes, while the plus and
        // minus keys work in any mode.
        if (Game.GameMode.Me.GameModeID == Game.GameModeID.Sailing || Game.GameMode.Me.GameModeID == Game.GameModeID.Battle
            || Game.GameMode.Me.GameModeID == Game.GameModeID.BattleEnd)
        {
            if (Input.GetKeyDown(KeyCode.Space))
                TogglePause();
        }
    }
    private void OnDayPassed()
    {
        SetDay(GameTimeManager.Me.GameTime.Day);
    }
    private void OnDayProgress(float v)
    {
        _dayProgress.fillAmount = v;
        // The tooltip body is rebuilt on every progress tick, so it matches the bar.
        _dayTooltip.TooltipData.Body = "Day " + GameTimeManager.Me.GameTime.DayString + " hour " + GameTimeManager.Me.GameTime.HourString;
    }
    private void SetDay(int v)
    {
        _daysCount.text = $"Day {v}";
    }
    private void OnGameSpeedChanged(GameTimeSpeed speed)
    {
        foreach (GameTimeGUIIcon icon in _gameTimeIcons)
        {
            // The icon whose speed matches is lit; if no icon matches, all of them stay off.
            if (icon.GameTimeSpeed == speed)
                icon.Enable();
            else
                icon.Disable();
        }
    }
    private void DisableAllSpeedIcons()
    {
        foreach (GameTimeGUIIcon icon in _gameTimeIcons)
            icon.Disable();
    }

    private void OnPausedToggle(bool pauseMode)
    {
        if (pauseMode)
        {
            _pauseButton.Enable();
            _pauseImageGO.SetActive(true);
            DisableAllSpeedIcons();
        }
        else
        {
            _pauseButton.Disable();
            _pauseImageGO.SetActive(false);
            OnGameSpeedChanged(GameTimeManager.Me.CurrentGameTimeSpeed.Value);
        }
    }
    public void SetPauseModeByMenu(bool v)
    {
        // Calls GameTimeManager directly, bypassing the travel, map and crew checks made in
        // TogglePause.
        GameTimeManager.Me.TogglePause(true, v);
    }

    /// <summary>
    /// Each guard cancels the toggle on its own: travelling, an open world map or an open crew
    /// view.
    /// </summary>
    private void TogglePause()
    {
        if(_travelSystem.IsTravelling.Value)
            return;
        if (_guiWorldMap.IsActive)
            return;
        if (_crewView.IsActive)
            return;
        GameTimeManager.Me.TogglePause(false, false);
    }
    private void GameSpeedLower()
    {
        if (_travelSystem.IsTravelling.Value)
            return;
        // Steps one speed level down through GameTimeManager.
        GameTimeManager.Me.ChangeGameTimeSpeedIterate(-1, false);
    }
    private void GameSpeedHigher()
    {
        if (_travelSystem.IsTravelling.Value)
            return;
        GameTimeManager.Me.ChangeGameTimeSpeedIterate(1, false);
    }
    public void PauseClick()
    {
        if (_travelSystem.IsTravelling.Value)
            return;
        TogglePause();
    }
    public void SlowSpeedClick()
    {
        if (_travelSystem.IsTravelling.Value)
            return;
        // Unpauses before setting the speed. If the map or crew view blocks TogglePause, the speed
        // is still set while paused, and the icons stay cleared until the game unpauses.
        if (GameTimeManager.Me.GameIsPaused)
            TogglePause();
        GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.Slow, true);
    }
    public void NormalSpeedClick()
    {
        if (_travelSystem.IsTravelling.Value)
            return;
        if (GameTimeManager.Me.GameIsPaused)
            TogglePause();
        GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.Normal, true);
    }
    public void FastSpeedClick()
    {
        if (_travelSystem.IsTravelling.Value)
            return;
        if (GameTimeManager.Me.GameIsPaused)
            TogglePause();
        GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.X2, true);
    }
    public void VeryFastSpeedClick()
    {
        if (_travelSystem.IsTravelling.Value)
            return;
        if (GameTimeManager.Me.GameIsPaused)
            TogglePause();
        GameTimeManager.Me.SetGameTimeSpeed(GameTimeSpeed.X3, true);
    }
}
