using Game.Tests.Sailing;
using UnityEngine;
using Xunit;

namespace Game.Tests.Clock
{
    public class GameTimeTests : AtSeaTest
    {
        public GameTimeTests(AtSea sea) : base(sea)
        {
        }

        [Fact]
        public void PauseStopsTheClockAndTheShipAndAHigherSpeedPassesTheDayFaster()
        {
            // The ship gets under way before the pause, so a ship that did not stop would show in
            // its position.
            Sea.Do("key W", "wait 30", "key Space");
            int minutes = Sea.Minutes;
            Vector3 at = Sea.Position;
            Sea.Do("wait 30");
            Assert.Equal(minutes, Sea.Minutes);
            Assert.Equal(at, Sea.Position);
            Assert.Equal("Paused", Sea.Text("PausedText"));

            // The pause button lets the time run again: 60 frames are two seconds, four game minutes at normal speed.
            Sea.Do("click PauseButton");
            minutes = Sea.Minutes;
            Sea.Do("wait 60");
            // One game minute either way of the four is allowed.
            Assert.InRange(Sea.Minutes - minutes, 3, 5);
            Assert.NotEqual(at, Sea.Position);
            Assert.Null(Sea.Text("PausedText"));

            // Plus twice: the fastest speed passes three times as many minutes.
            Sea.Do("key Equals", "key Equals");
            Assert.Equal(GameTimeSpeed.X3, GameTimeManager.Me.CurrentGameTimeSpeed.Value);
            minutes = Sea.Minutes;
            Sea.Do("wait 60");
            // Three times the four minutes are twelve, one either way allowed.
            Assert.InRange(Sea.Minutes - minutes, 11, 13);

            // The slow button: half the normal pace.
            Sea.Do("click SlowSpeedButton");
            minutes = Sea.Minutes;
            Sea.Do("wait 60");
            // Half of four is two, one either way allowed.
            Assert.InRange(Sea.Minutes - minutes, 1, 3);

            // The day's tooltip tells the hour; past midnight the day counter turns.
            Sea.Do("key Space", "hover DayTooltip");
            string hour = Sea.Text("TooltipBody");
            Sea.Do("unhover DayTooltip");
            Assert.Equal($"Day {Sea.Clock.Day} hour {Sea.Clock.HourString}", hour);
            int day = Sea.Clock.Day;
            // A whole day of minutes crosses midnight exactly once, whatever the hour.
            GameTimeManager.Me.ForceMinutes(24 * 60);
            Sea.Do("wait 2");
            Assert.Equal($"Day {day + 1}", Sea.Text("DayText"));
            Assert.Empty(Sea.Problems);
        }
    }
}
