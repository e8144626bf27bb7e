/*
 * Serializable in-game clock of day, hour and minute. Advancing it rolls minutes into hours and
 * days, and it raises an event for each day crossed.
 */
using System;
using UnityEngine;

[Serializable]
public class GameTime
{
    public const int MinutesInHour = 60;
    public const int MinutesInDay = 1440;

    public static event Action OnDayPassed;

    [SerializeField] private int _day = 1;
    [SerializeField] private int _hour;
    [SerializeField] private int _minutes;

    public int Day => _day;
    public int Hour => _hour;
    public int Minutes => _minutes;
    public string DayString => _day.ToString();
    public string HourString => $"{_hour:00}:{_minutes:00}";
    /// <summary>
    /// Fraction of the day elapsed, e.g. 12:00 gives 720/1440 = 0.5.
    /// </summary>
    public float DayNormalized => (_hour * MinutesInHour + _minutes) / (float)MinutesInDay;

    public GameTime()
    {
    }

    public GameTime(int day, int hour, int minutes)
    {
        _day = day;
        _hour = hour;
        _minutes = minutes;
    }

    public void AddMinutes(int minutes)
    {
        // Example: at 23:30, adding 90 gives a total of 1500. One day passes, and the remainder of
        // 60 becomes 01:00.
        int total = _hour * MinutesInHour + _minutes + minutes;
        int daysPassed = total / MinutesInDay;
        total %= MinutesInDay;
        _hour = total / MinutesInHour;
        _minutes = total % MinutesInHour;

        // The event fires once per day crossed, after hour and minute are already updated.
        for (int i = 0; i < daysPassed; i++)
        {
            _day++;
            OnDayPassed?.Invoke();
        }
    }
}
