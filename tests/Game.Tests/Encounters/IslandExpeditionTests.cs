/*
 * Plays a new game's first region through the host: the first sailor in an occupied Marines slot
 * gets an axe and a biscuit from the crew window's item picker, the ship is teleported into the
 * island's interact zone, and the test waits for the island marker's button before opening the
 * encounter. It reads the skill check's tooltip, takes the second choice by its number key, and
 * compares cargo, health and level with values read just before that key. Returning to the ship
 * must restore sailing with the clock running and nothing logged as a problem.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Encounters;
using Game;
using GUIMarkerSpots;
using Interactables;
using Quests;
using Ship;
using ShipResources;
using Stats;
using Workplaces;
using World;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Encounters
{
    public class IslandExpeditionTests
    {
        // The forager takes an axe and a biscuit; at the island the skill check that needs an axe shows his chance, and
        // taking it spends the biscuit, wounds him, teaches him and brings fruit aboard; then the ship sails on.
        [Fact]
        public void AnExpeditionTakesTheForagersItemsAndBringsHimBackChanged()
        {
            using var run = new SailingRun();
            var ship = SailingRun.Find<PlayerShipRefs>();
            var cargo = ship.Get<ShipResourcesHolder>();
            // WorkersAssigned holds slots that can be empty, so the first slot with a value gives
            // the forager.
            var forager = ((Marines)ship.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Marines)).WorkersAssigned.First(w => w.Value != null).Value.Sailor;
            var picker = SailingRun.Find<GUIEncountersItemsSelectionPanel>();
            // Turns a resource ID into the name of its picker entry, which the click commands
            // address; Single throws if the picker lists none or several entries for that ID.
            string Item(InteractableObjectID id) => picker.Items.Single(i => i.ResourceID == id).name;
            run.Do("key C", $"click {forager.Name}/FirstItem", $"click {Item(InteractableObjectID.Axe)}",
                $"click {forager.Name}/SecondItem", $"click {Item(InteractableObjectID.Biscuit)}", "key C");

            // In the island's zone, as the game's teleport puts a ship, the island's marker offers Interact.
            var island = SailingRun.Find<Island>();
            ship.Get<PlayerShipMotor>().TeleportShip(island.InteractZone.transform.position);
            // Queried again on every call because the marker's screen entry appears only some
            // frames after the teleport; until then SingleOrDefault gives null.
            GUIMarkerSpotEntry_Screen marker() => UnityEngine.Object.FindObjectsOfType<GUIMarkerSpotEntry_Screen>()
                .SingleOrDefault(e => e.MarkerSpotStateContainer.WorldObjectMarker == island.WorldObjectMarker);
            // Waits up to 90 frames; a missing marker counts as not ready through the
            // null-conditional and the false default. If the button never becomes interactable,
            // the loop simply ends and the click below still runs.
            for (int frame = 0; frame < 90 && !(marker()?.GetComponentInChildren<UnityEngine.UI.Button>().interactable ?? false); frame++)
                Host.Player.Frames(1);
            run.Do($"click {marker().name}/InteractPanel/InteractButton", "click Encounter_0", "hover EncounterChoice_1/EncounterSkillCheck");

            Assert.Equal(GameModeID.Ink, GameMode.Me.GameModeID);
            var screen = run.Player.Screen();
            Assert.Contains("AffectedGroupText: Foragers(axes)", screen);
            Assert.Matches(new Regex(@"^SuccessChanceText: (CERTAIN|HIGH|MEDIUM|LOW) \d+%$"), screen.Single(l => l.StartsWith("SuccessChanceText")));
            Assert.Contains($"based on <size=20><color=#EECB98>1</color></size> sailors", screen.Single(l => l.StartsWith("AvgSkillText")));

            // These baselines are read after the encounter opens but before the choice, so the
            // checks below measure only what the choice itself did.
            int biscuits = cargo.AllResourcesAmount[InteractableObjectID.Biscuit].Value;
            int fruit = cargo.AllResourcesAmount[InteractableObjectID.Fruit].Value;
            ushort level = forager.SailorStats.CurrentLevel.Value;
            float health = forager.SailorStats.GetStat(StatID.Health).ValueFLOAT.Value;
            // The tooltip is closed before the key press, and the five frames give the choice's
            // results time to be applied.
            run.Do("unhover EncounterChoice_1/EncounterSkillCheck", "key Alpha2", "wait 5");

            // The choice taken stays in the story told so far, above the text that follows it.
            Assert.Contains("Cut a path through the thicket", run.Player.Screen().First(l => l.StartsWith("EncounterPastStory")));

            // The expected changes are one biscuit spent, four fruit gained and ten health lost;
            // from 100 health, for example, the forager ends at 90.
            Assert.Equal(biscuits - 1, cargo.AllResourcesAmount[InteractableObjectID.Biscuit].Value);
            Assert.Equal(fruit + 4, cargo.AllResourcesAmount[InteractableObjectID.Fruit].Value);
            Assert.Equal(health - 10, forager.SailorStats.GetStat(StatID.Health).ValueFLOAT.Value);
            Assert.True(forager.SailorStats.CurrentLevel.Value > level);
            var squadSailor = SailingRun.Find<EncounterProcessor>().EncountersSquad.AllSailors[forager.UniqueID];
            // The axe stays assigned while the spent biscuit leaves the second slot empty.
            Assert.Equal((InteractableObjectID.Axe, InteractableObjectID.None), (squadSailor.AssignedItem_First.Value, squadSailor.AssignedItem_Second.Value));
            Assert.True(island.WorldObjectMarker.MarkerData.IsPassed.Value);
            Assert.True(QuestsAccessor.CompletionStateScenarioQuest(QuestScenarioID.S_PI_FindInformation));

            run.Do("click ReturnToShipButton");
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.False(GameTimeManager.Me.GameIsPaused);
            Assert.Empty(run.Problems);
        }
    }
}
