/*
 * Boots a new game of the first scenario into its intro and checks three things: Space moves the
 * intro text on one slide, IntroSkipAll ends the intro in sailing mode, and no intro text stays on
 * screen.
 */
using Game;
using Xunit;

namespace Game.Tests.Start
{
    public class IntroTests
    {
        [Fact]
        public void TheIntroShowsTheStorysTextsOneBySpaceUntilItsButtonSkipsTheRest()
        {
            using var game = new HostGame(1);
            Assert.Equal(GameModeID.Intro, GameMode.Me.GameModeID);
            Assert.Contains("IntroText: Storms took the cargo, and the creditors took the rest.", game.Screen());
            game.Do("key Space");
            Assert.Contains("IntroText: One ship was left, and a crew that stayed.", game.Screen());
            game.Do("click IntroSkipAll");
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.DoesNotContain(game.Screen(), line => line.StartsWith("IntroText"));
            Assert.Empty(game.Problems);
        }
    }
}
