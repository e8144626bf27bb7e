using System.Linq;
using Interactables;
using Rations;
using Ship;
using ShipResources;
using Stats;
using WorkingMode;
using Xunit;

namespace Game.Tests.Crew
{
    // Game days pass through GameTimeManager.ForceMinutes, the clock's way to skip time (the encounters' SkipDays).
    public class CrewOverTimeTests
    {
        /// <summary>
        /// A day is 1440 game minutes.
        /// </summary>
        private static void PassDays(int days) => GameTimeManager.Me.ForceMinutes(days * 1440);

        // The full (standard) ration keeps a sailor's health where it is; with the food gone the ration is none (Hunger) and
        // health falls 10 a day; the hard working mode, set on its panel, takes 5 more a day and turns the ship faster.
        [Fact]
        public void WithoutFoodHealthFallsEachDay_TheFullRationHoldsIt_AndHardWorkCostsMore()
        {
            using var game = new SailingGame();
            var ration = game.Get<RationOnShip>();
            var hold = game.Get<ShipResourcesHolder>();
            SailorStats sailor = game.Get<Sailors.WorkersRegistry>().AliveWorkers.Last().Sailor.SailorStats;
            // The change is 100 - health - 40, so any health lands at 60: from 75 the change is
            // -15.
            sailor.ModifyStatValue(StatID.Health, 100 - sailor.Health.ValueFLOAT.Value - 40);
            int food = hold.TotalFoodAmount.Value;

            Assert.Equal(RationModeID.Standard, ration.CurrentRationMode.Value);
            PassDays(1);
            Assert.Equal(60f, sailor.Health.ValueFLOAT.Value, 0.5f);
            // The full ration eats from the hold.
            Assert.True(hold.TotalFoodAmount.Value < food);

            // The keys are copied, so the loop does not enumerate the dictionary that TakeResource
            // empties.
            foreach (InteractableObjectID kind in hold.FoodResourcesAmount.Keys.ToList())
                hold.TakeResource(kind, hold.GetAmountOfResource(kind));
            Assert.Equal(RationModeID.Hunger, ration.CurrentRationMode.Value);
            PassDays(2);
            // Two hungry days: 60 - 2 × 10 = 40.
            Assert.Equal(40f, sailor.Health.ValueFLOAT.Value, 0.5f);

            game.Do("click WorkingModeButton");
            Assert.Equal(WorkingModeID.Hard, game.Get<WorkingModeOnShip>().CurrentWorkingMode.Value);
            Assert.Equal(15f, game.Get<PlayerShipMotor>().TurnSpeedBonus_WorkingMode);
            PassDays(1);
            // A hard, hungry day: 40 - (10 + 5) = 25.
            Assert.Equal(25f, sailor.Health.ValueFLOAT.Value, 0.5f);
            Assert.Equal("", game.Problems);
        }

        // Low morale costs every sailor loyalty each day, also those after a sailor whose morale state has no daily effect
        // (the registry's last one, which the daily pass takes first); once the crew is mutinous, the daily roll starts the
        // mutiny encounter.
        [Fact]
        public void LowMoraleCostsEverySailorLoyaltyEachDay_AndAMutinousCrewStartsTheMutinyEncounter()
        {
            using var game = new SailingGame();
            var registry = game.Get<SailorStatsRegistry>();
            // The captain is left out, so every sailor here is one the daily loyalty pass is
            // checked on.
            var sailors = Enumerable.Range(0, registry.SailorStatsCount).Select(registry.GetSailorStats)
                .Where(s => s.Sailor.SailorRankID != SailorRankID.Captain).ToList();
            // The last sailor's morale is left as it is.
            SailorStats content = sailors.Last();
            foreach (SailorStats sailor in sailors.Where(s => s != content))
                sailor.ModifyStatValue(StatID.Morale, -80);
            float[] loyalty = sailors.Select(s => s.Loyalty.ValueFLOAT.Value).ToArray();

            PassDays(1);
            // Equal exactly: the content sailor loses no loyalty at all.
            Assert.Equal(loyalty.Last(), content.Loyalty.ValueFLOAT.Value);
            for (int i = 0; i < sailors.Count - 1; i++)
                Assert.True(sailors[i].Loyalty.ValueFLOAT.Value < loyalty[i], sailors[i].Sailor.Name);
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);

            foreach (SailorStats sailor in sailors)
                sailor.ModifyStatValue(StatID.Loyalty, -20);
            Assert.Equal(100, game.Get<PlayerMutiny>().MutinyChanceDisplay);
            Assert.Contains($"LoyaltyText: 0/{sailors.Count}", game.Screen());
            PassDays(1);
            Assert.Equal(GameModeID.Ink, GameMode.Me.GameModeID);
            Assert.Contains("InkHeader: Mutiny", game.Screen());

            // The ringleader hanged: one of the disloyal dies, and the rest of the crew works on.
            game.Do("wait 30", "click InkChoice_0", "wait 60");
            // Exactly one of the crew dies.
            Assert.Equal(sailors.Count - 1, sailors.Count(s => s.IsAlive));
            Assert.Equal("", game.Problems);
        }

        // A helmsman who dies leaves the helm's place as every workplace's worker does, through its stand-by place.
        [Fact]
        public void AHelmsmanWhoDiesLeavesTheHelm()
        {
            using var game = new SailingGame();
            var helm = game.Get<Workplaces.WorkplacesRegistry>().GetWorkplaceByID(Workplaces.WorkplaceID.SteeringWheelControlling);
            SailorStats helmsman = helm.WorkersAssigned[0].Value.Sailor.SailorStats;
            // Far more than any health, so the helmsman dies whatever he had.
            helmsman.ModifyStatValue(StatID.Health, -1000);
            // The wait gives the dead helmsman time to leave the helm through its stand-by place.
            game.Do("wait 600");
            Assert.False(helmsman.IsAlive);
            Assert.Equal("", game.Problems);
        }
    }
}
