using System.Linq;
using Game.Tests.Start;
using Interactables;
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
            using var game = new NewGame();
            SailorStats jack = game.Sailor("Jack Hook").SailorStats;
            jack.ModifyStatValue(StatID.Morale, -90);
            game.Hold.TakeResource(InteractableObjectID.Rum, 3);
            game.Player.Do("key C");
            game.Player.Do("click Jack Hook");
            Assert.Contains("SailorName: Jack Hook", game.Screen());

            game.Player.Do("click GiveRumButton");
            Assert.Equal(35f, jack.Morale.ValueFLOAT.Value, 0.5f);
            game.Player.Do("click GiveRumButton");
            Assert.Equal(60f, jack.Morale.ValueFLOAT.Value, 0.5f);
            Assert.Equal(0, game.Hold.GetAmountOfResource(InteractableObjectID.Rum));

            Button rum = Host.Player.Find("GiveRumButton").GetComponent<Button>();
            Assert.False(rum.interactable);
            Assert.Equal("You have 0 rum", rum.GetComponent<Tooltip>().TooltipData.LyricalText);
            UnityEngine.Object.FindObjectOfType<CharacterWindow>().GiveSailorRum();
            Assert.Equal(60f, jack.Morale.ValueFLOAT.Value, 0.5f);
            Assert.Empty(game.Problems);
        }

        // The cards step through the whole crew, the dead ones too: the next card after a sailor's is the next sailor's, also
        // when a sailor before him has died.
        [Fact]
        public void TheNextCardAfterADeadSailorIsTheNextSailorsInTheCrew()
        {
            using var game = new NewGame();
            var crew = game.Crew.AllWorkers.Select(w => w.Sailor).ToList();
            Sailor dead = crew[2], opened = crew[3];
            dead.SailorStats.TotallyKill(SailorDamagedFrom.NotCured);
            for (int frame = 0; frame < 300 && game.Crew.AliveWorkers.Contains(dead.TaskWorker); frame++)
                Host.Player.Frames(1);
            Assert.DoesNotContain(dead.TaskWorker, game.Crew.AliveWorkers);

            GUIHub.Me.ShowCharacterWindow(opened);
            game.Player.Do("click NextSailorButton");
            Assert.Contains($"SailorName: {crew[4].Name}", game.Screen());
            game.Player.Do("click PreviousSailorButton");
            game.Player.Do("click PreviousSailorButton");
            Assert.Contains($"SailorName: {dead.Name}", game.Screen());
            Assert.Contains("Occupation: Dead", game.Screen());
            Assert.Empty(game.Problems);
        }
    }
}
