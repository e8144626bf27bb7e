/*
 * Drives game time from frame time. Real seconds are scaled by the chosen speed factor and turned
 * into whole game minutes. The leftover fraction is carried between frames. Each batch of minutes
 * goes to GameTime, updates the reactive day-clock value, and then raises OnMinutesPassed. Pausing
 * and speed changes are broadcast through static events. DeltaTime and DeltaTimeClamped give other
 * systems frame time in the same scaled units.
 */
using System;
using UniRx;
using UnityEngine;

public class GameTimeManager : MonoSingleton<GameTimeManager>
{
    public static event Action<int> OnMinutesPassed;
    public static event Action<bool> OnGamePauseToggle;
    public static event Action<float> OnGameSpeedChanged;
    public static event Action<float, float> OnGameSpeedChangedFrom;

    [SerializeField] private float _realSecondsPerGameMinute = 0.5f;
    [SerializeField] private float _maxDeltaTime = 0.1f;
    [SerializeField] private float _travelSpeedFactor = 20f;
    [SerializeField] private float _slowSpeedFactor = 0.5f;
    [SerializeField] private float _x2SpeedFactor = 2f;
    [SerializeField] private float _x3SpeedFactor = 3f;

    private float _minutesAccumulator;

    public GameTime GameTime { get; private set; } = new GameTime();
    public bool GameIsPaused { get; private set; }
    public ReactiveProperty<GameTimeSpeed> CurrentGameTimeSpeed { get; } = new ReactiveProperty<GameTimeSpeed>(GameTimeSpeed.Normal);
    public ReactiveProperty<float> DayClockValueNormalized { get; } = new ReactiveProperty<float>();

    public float CurrentSpeedFactor => SpeedFactor(CurrentGameTimeSpeed.Value);
    public float GetCurrentGameSpeed => GameIsPaused ? 0f : CurrentSpeedFactor;
    public float DeltaTime => GameIsPaused ? 0f : Time.deltaTime * CurrentSpeedFactor;
    /// <summary>
    /// The raw frame time is capped before scaling, so one long frame cannot produce a huge step.
    /// </summary>
    public float DeltaTimeClamped => GameIsPaused ? 0f : Mathf.Min(Time.deltaTime, _maxDeltaTime) * CurrentSpeedFactor;

    public void Init(int day, int hour, int minutes)
    {
        GameTime = new GameTime(day, hour, minutes);
        DayClockValueNormalized.Value = GameTime.DayNormalized;
    }

    private void Update()
    {
        if (GameIsPaused)
            return;

        // Example: at 0.5 real seconds per minute and 0.02 s frames, Normal speed adds 0.04
        // minutes per frame. Travel speed, at 20x, adds 0.8.
        _minutesAccumulator += DeltaTime / _realSecondsPerGameMinute;
        int minutes = Mathf.FloorToInt(_minutesAccumulator);
        if (minutes > 0)
        {
            // Only whole minutes are spent; the fraction stays for the next frame.
            _minutesAccumulator -= minutes;
            PassMinutes(minutes);
        }
    }

    public void ForceMinutes(int minutes)
    {
        // Skips the pause check and the accumulator.
        PassMinutes(minutes);
    }

    private void PassMinutes(int minutes)
    {
        // Time and clock are updated before the event, so listeners read the new time.
        GameTime.AddMinutes(minutes);
        DayClockValueNormalized.Value = GameTime.DayNormalized;
        OnMinutesPassed?.Invoke(minutes);
    }

    public void TogglePause(bool forced, bool pause = false)
    {
        // A forced call sets the given state; otherwise the state flips. No event fires when the
        // state is unchanged.
        bool newState = forced ? pause : !GameIsPaused;
        if (newState == GameIsPaused)
            return;

        GameIsPaused = newState;
        OnGamePauseToggle?.Invoke(GameIsPaused);
    }

    public void SetGameTimeSpeed(GameTimeSpeed speed, bool byPlayer = false)
    {
        float from = CurrentSpeedFactor;
        CurrentGameTimeSpeed.Value = speed;
        float to = CurrentSpeedFactor;
        // The speed value is stored even so, but the events fire only when the factor actually
        // changes.
        if (Mathf.Approximately(from, to))
            return;

        OnGameSpeedChangedFrom?.Invoke(from, to);
        OnGameSpeedChanged?.Invoke(to);
    }

    public void ChangeGameTimeSpeedIterate(int step, bool byPlayer)
    {
        // Stepping is clamped to Slow..X3, so Travel is never reached this way. For example, X3+1
        // stays at X3.
        int speed = Mathf.Clamp((int)CurrentGameTimeSpeed.Value + step, (int)GameTimeSpeed.Slow, (int)GameTimeSpeed.X3);
        SetGameTimeSpeed((GameTimeSpeed)speed, byPlayer);
    }

    private float SpeedFactor(GameTimeSpeed speed)
    {
        switch (speed)
        {
            case GameTimeSpeed.Travel: return _travelSpeedFactor;
            case GameTimeSpeed.Slow: return _slowSpeedFactor;
            case GameTimeSpeed.X2: return _x2SpeedFactor;
            case GameTimeSpeed.X3: return _x3SpeedFactor;
            default: return 1f;
        }
    }
}
