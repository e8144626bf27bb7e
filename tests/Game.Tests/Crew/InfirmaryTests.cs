using Interactables;
using Sailors;
using ShipResources;
using Stats;
using Workplaces;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Crew
{
    public class InfirmaryTests
    {
        // Two riggers fall to critical health and are admitted, dying. The herb button of the crew's sick list spends the last
        // medicine on one: he heals over the healing time and leaves the infirmary. For the other there is no medicine left:
        // the button says so, and at the end of the dying time he dies, with the floating "Sailor died".
        [Fact]
        public void ADyingSailorHealedWithMedicineRecovers_AndOneWithoutMedicineDies()
        {
            using var game = new SailingGame();
            var hold = game.Get<ShipResourcesHolder>();
            var riggers = game.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Riggers).WorkersAssigned;
            Sailor healed = riggers[0].Value.Sailor, lost = riggers[1].Value.Sailor;
            // Amount minus (amount - 1) leaves exactly one medicine, for the first sailor only.
            hold.TakeResource(InteractableObjectID.Medicine, hold.GetAmountOfResource(InteractableObjectID.Medicine) - 1);
            foreach (Sailor sailor in new[] { healed, lost })
            {
                // Health set to 20 whatever it was, low enough for the Dying state the next line
                // expects.
                sailor.SailorStats.ModifyStatValue(StatID.Health, 20 - sailor.SailorStats.Health.ValueFLOAT.Value);
                Assert.Equal(InfirmaryState.Dying, sailor.SailorStats.CurrentInfirmaryState.Value);
                Assert.Equal(WorkplaceID.Infirmary, sailor.TaskWorker.CurrentWorkplace.Value.WorkplaceParams.WorkplaceID);
            }

            // The order matters: the first click spends the only medicine, so the second finds
            // none.
            game.Do("key C", $"click {healed.Name}/HerbButton", $"click {lost.Name}/HerbButton", $"hover {lost.Name}/HerbButton");
            // The tooltip carries its colour tag as text.
            Assert.Contains("TooltipBody: <color=#BC4F50>Not enough medicine</color>", game.Screen());
            game.Do($"unhover {lost.Name}/HerbButton", "key C");
            Assert.Equal(InfirmaryState.Healing, healed.SailorStats.CurrentInfirmaryState.Value);
            Assert.Equal(InfirmaryState.Dying, lost.SailorStats.CurrentInfirmaryState.Value);
            Assert.Equal(0, hold.GetAmountOfResource(InteractableObjectID.Medicine));

            // Skipping exactly the dying time is enough for the untreated sailor to die.
            GameTimeManager.Me.ForceMinutes(SailorStatsModifier.DyingTime);
            // Two frames for the death to leave the crew and the floating text to show.
            Host.Player.Frames(2);
            Assert.DoesNotContain(lost.TaskWorker, game.Get<WorkersRegistry>().AliveWorkers);
            Assert.Contains(game.Screen(), line => line.EndsWith(": Sailor died"));

            // The healing time runs from the herb click, so after it health is full and the
            // infirmary let go.
            GameTimeManager.Me.ForceMinutes(SailorStatsModifier.HealingTime);
            Assert.Equal(1f, healed.SailorStats.Health.ValueNormalized.Value);
            Assert.Equal(InfirmaryState.None, healed.SailorStats.CurrentInfirmaryState.Value);
            Assert.Null(healed.TaskWorker.CurrentWorkplace.Value);
            Assert.Equal("", game.Problems);
        }
    }
}
