using System.Linq;
using Game.Tests.Start;
using Interactables;
using Stats;
using Workplaces;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Crew
{
    public class InfirmaryTests
    {
        // Two sailors fall to critical health and are admitted, dying. The herb button of the crew's sick list spends the
        // last medicine on one: he heals over the healing time and leaves the infirmary. For the other there is no medicine
        // left: the button says so, and at the end of the dying time he dies, with the floating "Sailor died".
        [Fact]
        public void ADyingSailorHealedWithMedicineRecovers_AndOneWithoutMedicineDies()
        {
            using var game = new NewGame();
            Sailor jack = game.Sailor("Jack Hook"), tom = game.Sailor("Tom Gray");
            game.Hold.TakeResource(InteractableObjectID.Medicine, game.Hold.GetAmountOfResource(InteractableObjectID.Medicine) - 1);
            foreach (Sailor sailor in new[] { jack, tom })
            {
                sailor.SailorStats.ModifyStatValue(StatID.Health, -80);
                Assert.Equal(InfirmaryState.Dying, sailor.SailorStats.CurrentInfirmaryState.Value);
                Assert.Equal(WorkplaceID.Infirmary, sailor.TaskWorker.CurrentWorkplace.Value.WorkplaceParams.WorkplaceID);
            }

            game.Player.Do("key C");
            game.Player.Do("click Jack Hook/HerbButton");
            game.Player.Do("click Tom Gray/HerbButton");
            game.Player.Do("hover Tom Gray/HerbButton");
            Assert.Contains("TooltipBody: <color=#BC4F50>Not enough medicine</color>", game.Screen());
            game.Player.Do("unhover Tom Gray/HerbButton");
            game.Player.Do("key C");
            Assert.Equal(InfirmaryState.Healing, jack.SailorStats.CurrentInfirmaryState.Value);
            Assert.Equal(InfirmaryState.Dying, tom.SailorStats.CurrentInfirmaryState.Value);
            Assert.Equal(0, game.Hold.GetAmountOfResource(InteractableObjectID.Medicine));

            GameTimeManager.Me.ForceMinutes(SailorStatsModifier.DyingTime);
            Host.Player.Frames(2);
            Assert.DoesNotContain(tom.TaskWorker, game.Crew.AliveWorkers);
            Assert.Contains(game.Screen(), line => line.EndsWith(": Sailor died"));

            GameTimeManager.Me.ForceMinutes(SailorStatsModifier.HealingTime);
            Assert.Equal(1f, jack.SailorStats.Health.ValueNormalized.Value);
            Assert.Equal(InfirmaryState.None, jack.SailorStats.CurrentInfirmaryState.Value);
            Assert.Null(jack.TaskWorker.CurrentWorkplace.Value);
            Assert.True(game.Problems.Count == 0, string.Join("\n", game.Problems));
        }
    }
}
