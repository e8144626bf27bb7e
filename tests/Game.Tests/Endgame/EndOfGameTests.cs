using System.Linq;
using Game.Tests.Start;
using Quests;
using Ship;
using Stats;
using UnityEngine;
using Xunit;

namespace Game.Tests.Endgame
{
    public class EndOfGameTests
    {
        [Fact]
        public void AHullAtZeroEndsTheGameWithTheScoreThatLeadsBackToTheMainMenu()
        {
            using var game = new HostGame(1);
            game.Do("click IntroSkipAll");

            // As an encounter's damage does: the hull at zero sinks the ship and the game is over.
            HostGame.Find<PlayerShipRefs>().Get<PlayerShipStatsModifier>().ModifyHull(-100f);
            // The mode changes within the hull call itself, before any frame runs.
            Assert.Equal(GameModeID.EndGameScreen, GameMode.Me.GameModeID);

            // After the fade, the score tells how the game ended; its button goes back to the main menu.
            global::Start.Player.Frames(90);
            Assert.True(HostGame.Find<GUIScore>().IsActive);
            Assert.Contains("ScoreHeader: Defeat", game.Screen());
            Assert.Contains("ScoreDescription: Your ship sank in the Pale Islands.", game.Screen());
            // Ten frames let the main menu load before it is looked for.
            game.Do("click ScoreMainMenuButton", "wait 10");
            Assert.NotNull(Object.FindObjectOfType<MainMenu>());
            // With the ship's refs gone, the game's objects were unloaded along with the game.
            Assert.Null(Object.FindObjectOfType<PlayerShipRefs>());
            Assert.Empty(game.Problems);
        }

        [Fact]
        public void TheScoreShowsEachItemOfTheGameAndTheirSumAsTheTotal()
        {
            using var game = new HostGame(1);
            game.Do("click IntroSkipAll");
            var ship = HostGame.Find<PlayerShipRefs>();
            // Taking 100 brings a full hull of 100 to zero.
            HostGame.Find<PlayerShipRefs>().Get<PlayerShipStatsModifier>().ModifyHull(-100f);
            global::Start.Player.Frames(90);

            // The crew counts 10 a sailor, the wealth (gold and the hold's worth) a tenth; the total sums every item's points.
            var screen = game.Screen();
            int crew = ship.Get<Sailors.WorkersRegistry>().AliveWorkers.Count;
            Assert.Contains($"LabelText: Crew ({crew})", screen);
            Assert.Contains($"ScoreText: {crew * 10}", screen);
            // Only the item lines start with "ScoreText: ", so the total line is left out. With 5
            // sailors, for example, the crew item is 50 and the wealth items add to it.
            int total = screen.Where(l => l.StartsWith("ScoreText: ")).Sum(l => int.Parse(l.Substring("ScoreText: ".Length)));
            // This holds only if some item besides the crew scores above zero, such as the
            // starting gold.
            Assert.True(total > crew * 10);
            Assert.Contains($"ScoreTotal: {total}", screen);
            Assert.Empty(game.Problems);
        }

        [Fact]
        public void WithTheScenariosQuestsDoneTheEastBorderWinsTheGame()
        {
            using var game = new HostGame(1);
            game.Do("click IntroSkipAll");

            // The scenario's one quest done, as the hermit's encounter does it; then the ship is at the east border (4 km away).
            QuestsAccessor.IterateScenarioQuest(QuestScenarioID.S_PI_FindInformation);
            HostGame.Find<PlayerShipRefs>().Get<PlayerShipMotor>().JumpToWorldPos(new Vector3(2395f, 0f, 0f));
            // The win is found in the frames after the jump, not by the jump itself.
            global::Start.Player.Frames(90);
            Assert.Equal(GameModeID.EndGameScreen, GameMode.Me.GameModeID);
            Assert.Contains("ScoreHeader: Victory!", game.Screen());
            Assert.Contains("ScoreDescription: You leave the Pale Islands with what you came for.", game.Screen());
            Assert.Empty(game.Problems);
        }
    }
}
