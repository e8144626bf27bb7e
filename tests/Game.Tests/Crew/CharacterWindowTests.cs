using System.Linq;
using Interactables;
using Sailors;
using ShipResources;
using Stats;
using UnityEngine.UI;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Crew
{
    public class CharacterWindowTests
    {
        // The card opened from the crew: each rum gift raises the sailor's morale by 25 and takes one rum from the hold; with
        // no rum left the button is off, and the gift itself takes nothing and gives nothing.
        [Fact]
        public void RumFromTheCardRaisesASailorsMoraleUntilTheHoldHasNoneLeft()
        {
            using var game = new SailingGame();
            var hold = game.Get<ShipResourcesHolder>();
            Sailor rigger = game.Get<Workplaces.WorkplacesRegistry>().GetWorkplaceByID(Workplaces.WorkplaceID.Riggers).WorkersAssigned[0].Value.Sailor;
            SailorStats stats = rigger.SailorStats;
            // The asserts below expect morale 10 after this: 10 + 25 = 35, then 60.
            stats.ModifyStatValue(StatID.Morale, -90);
            // Amount minus (amount - 2) leaves exactly two rum, one for each gift.
            hold.TakeResource(InteractableObjectID.Rum, hold.GetAmountOfResource(InteractableObjectID.Rum) - 2);
            game.Do("key C", $"click {rigger.Name}");
            Assert.Contains($"SailorName: {rigger.Name}", game.Screen());

            game.Do("click GiveRumButton");
            Assert.Equal(35f, stats.Morale.ValueFLOAT.Value, 0.5f);
            game.Do("click GiveRumButton");
            Assert.Equal(60f, stats.Morale.ValueFLOAT.Value, 0.5f);
            Assert.Equal(0, hold.GetAmountOfResource(InteractableObjectID.Rum));

            Button rum = Host.Player.Find("GiveRumButton").GetComponent<Button>();
            Assert.False(rum.interactable);
            Assert.Equal("You have 0 rum", rum.GetComponent<Tooltip>().TooltipData.LyricalText);
            // The method is called straight, past the disabled button, to show that it alone gives
            // nothing without rum.
            UnityEngine.Object.FindObjectOfType<CharacterWindow>().GiveSailorRum();
            Assert.Equal(60f, stats.Morale.ValueFLOAT.Value, 0.5f);
            Assert.Equal("", game.Problems);
        }

        // The cards step through the whole crew, the dead ones too: the next card after a sailor's is the next sailor's, also
        // when a sailor before him has died.
        [Fact]
        public void TheNextCardAfterADeadSailorIsTheNextSailorsInTheCrew()
        {
            using var game = new SailingGame();
            var crew = game.Get<WorkersRegistry>();
            var sailors = crew.AllWorkers.Select(w => w.Sailor).ToList();
            // The opened card is the one right after the dead sailor's.
            Sailor dead = sailors[2], opened = sailors[3];
            dead.SailorStats.TotallyKill(SailorDamagedFrom.NotCured);
            // Death does not leave the alive list at once; up to 300 frames are waited for it.
            Assert.True(game.Until(() => !crew.AliveWorkers.Contains(dead.TaskWorker), 300));

            GUIHub.Me.ShowCharacterWindow(opened);
            game.Do("click NextSailorButton");
            Assert.Contains($"SailorName: {sailors[4].Name}", game.Screen());
            // Two steps back from sailors[4] go through sailors[3] to the dead sailors[2].
            game.Do("click PreviousSailorButton", "click PreviousSailorButton");
            Assert.Contains($"SailorName: {dead.Name}", game.Screen());
            Assert.Contains("Occupation: Dead", game.Screen());
            Assert.Equal("", game.Problems);
        }
    }
}
