using System.Linq;
using System.Reflection;
using Encounters;
using Game;
using Sailors;
using Ship;
using World;
using Xunit;

namespace Game.Tests.Encounters
{
    public class SeaEventTests
    {
        // The voyage's event, started as the travel's daily roll starts it: the ink window shows its text and choices, a
        // number key with no choice behind it is ignored, and hauling the castaway aboard hires him before the event ends.
        [Fact]
        public void ATravelEventIgnoresAChoiceNumberNotOfferedAndHiresTheCastawayTaken()
        {
            using var run = new SailingRun();
            var travel = SailingRun.Find<TravelSystem>();
            // The travel events are read from the system's private field; Single() fails the test
            // unless exactly one event is loaded.
            var events = (TravelEvent[])typeof(TravelSystem).GetField("_allTravelEvents", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(travel);
            var crew = SailingRun.Find<PlayerShipRefs>().Get<WorkersRegistry>();
            int crewSize = crew.AliveWorkers.Count;

            travel.StartTravelEvent(events.Single().Event);
            // Only two choices are offered, so the third number key has nothing behind it; the
            // asserts below show it changed neither the mode nor the choices.
            run.Do("key Alpha3");

            Assert.Equal(GameModeID.Ink, GameMode.Me.GameModeID);
            var screen = run.Player.Screen();
            Assert.Contains("InkHeader: Harbor the dying", screen);
            Assert.Equal(new[] { "InkChoiceText: 1. Haul him aboard", "InkChoiceText: 2. Sail on" }, screen.Where(l => l.StartsWith("InkChoiceText")));

            run.Do("click InkChoice_0");
            Assert.Equal(crewSize + 1, crew.AliveWorkers.Count);
            // The new hire is the last alive worker, and the encounter's squad holds only him.
            Assert.Equal(crew.AliveWorkers.Last().Sailor.UniqueID, SailingRun.Find<EncounterProcessor>().EncountersSquad.Actors.Keys.Single());
            Assert.False(SailingRun.Find<GUIHub>().GUIInkEvents.IsActive);
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.Empty(run.Problems);
        }
    }
}
