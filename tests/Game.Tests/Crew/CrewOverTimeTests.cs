using System.Linq;
using Game.Tests.Start;
using Interactables;
using Rations;
using Stats;
using WorkingMode;
using Xunit;

namespace Game.Tests.Crew
{
    // Game days pass through GameTimeManager.ForceMinutes, the clock's way to skip time (the encounters' SkipDays).
    public class CrewOverTimeTests
    {
        private static void PassDays(int days) => GameTimeManager.Me.ForceMinutes(days * 1440);

        // The full (standard) ration keeps a sailor's health where it is; with the food gone the ration is none (Hunger) and
        // health falls 10 a day; the hard working mode, set on its panel, takes 5 more a day and turns the ship faster.
        [Fact]
        public void WithoutFoodHealthFallsEachDay_TheFullRationHoldsIt_AndHardWorkCostsMore()
        {
            using var game = new NewGame();
            var ration = game.Ship.Get<RationOnShip>();
            SailorStats jack = game.Sailor("Jack Hook").SailorStats;
            jack.ModifyStatValue(StatID.Health, -40);
            int food = game.Hold.TotalFoodAmount.Value;

            Assert.Equal(RationModeID.Standard, ration.CurrentRationMode.Value);
            PassDays(1);
            Assert.Equal(60f, jack.Health.ValueFLOAT.Value, 0.5f);
            Assert.True(game.Hold.TotalFoodAmount.Value < food);

            foreach (InteractableObjectID kind in game.Hold.FoodResourcesAmount.Keys.ToList())
                game.Hold.TakeResource(kind, game.Hold.GetAmountOfResource(kind));
            Assert.Equal(RationModeID.Hunger, ration.CurrentRationMode.Value);
            PassDays(2);
            Assert.Equal(40f, jack.Health.ValueFLOAT.Value, 0.5f);

            game.Player.Do("click WorkingModeButton");
            Assert.Equal(WorkingModeID.Hard, game.Ship.Get<WorkingModeOnShip>().CurrentWorkingMode.Value);
            Assert.Equal(15f, game.Ship.Get<Ship.PlayerShipMotor>().TurnSpeedBonus_WorkingMode);
            PassDays(1);
            Assert.Equal(25f, jack.Health.ValueFLOAT.Value, 0.5f);
            Assert.True(game.Problems.Count == 0, string.Join("\n", game.Problems));
        }

        // Low morale costs every sailor loyalty each day, also those after a sailor whose morale state has no daily effect
        // (the registry's last one, which the daily pass takes first); once the crew is mutinous, the daily roll starts the
        // mutiny encounter.
        [Fact]
        public void LowMoraleCostsEverySailorLoyaltyEachDay_AndAMutinousCrewStartsTheMutinyEncounter()
        {
            using var game = new NewGame();
            var registry = game.Ship.Get<SailorStatsRegistry>();
            var sailors = Enumerable.Range(0, registry.SailorStatsCount).Select(registry.GetSailorStats)
                .Where(s => s.Sailor.SailorRankID != SailorRankID.Captain).ToList();
            SailorStats content = sailors.Last();
            foreach (SailorStats sailor in sailors.Where(s => s != content))
                sailor.ModifyStatValue(StatID.Morale, -80);
            float[] loyalty = sailors.Select(s => s.Loyalty.ValueFLOAT.Value).ToArray();

            PassDays(1);
            Assert.Equal(loyalty.Last(), content.Loyalty.ValueFLOAT.Value);
            for (int i = 0; i < sailors.Count - 1; i++)
                Assert.True(sailors[i].Loyalty.ValueFLOAT.Value < loyalty[i], sailors[i].Sailor.Name);
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);

            foreach (SailorStats sailor in sailors)
                sailor.ModifyStatValue(StatID.Loyalty, -20);
            Assert.Equal(100, UnityEngine.Object.FindObjectOfType<PlayerMutiny>().MutinyChanceDisplay);
            PassDays(1);
            Assert.Equal(GameModeID.Ink, GameMode.Me.GameModeID);
            Assert.Contains("InkHeader: Harbor the dying", game.Screen());
            Assert.True(game.Problems.Count == 0, string.Join("\n", game.Problems));
        }
    }
}
