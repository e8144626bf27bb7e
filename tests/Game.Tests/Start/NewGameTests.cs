using System.Linq;
using Scenario;
using World;
using WorldMap;
using Xunit;

namespace Game.Tests.Start
{
    public class NewGameTests
    {
        [Fact]
        public void ANewGameFromTheMainMenuReachesSailingInTheFirstRegionWithItsCrew()
        {
            using var game = new NewGame();
            var setup = UnityEngine.Object.FindObjectOfType<GameSetupData>();
            ScenarioRegionID firstRegion = setup.GetSelectedScenario().ScenarioMapPreset.ScenarioRegions[0].ScenarioRegionID;
            var workers = game.Crew.AllWorkers;
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.Equal(firstRegion, UnityEngine.Object.FindObjectOfType<TravelSystem>().CurrentRegionID.Value);
            Assert.Equal(setup.SelectedCrewPreset.Sailors.Count, workers.Count);
            Assert.Equal(
                setup.SelectedCrewPreset.Sailors.Select(s => s.AssignedOnWorkplaceWorkShift).Where(w => w != Workplaces.WorkplaceID.None).OrderBy(w => w),
                workers.Where(w => w.CurrentWorkplace.Value).Select(w => w.CurrentWorkplace.Value.WorkplaceParams.WorkplaceID).OrderBy(w => w));
            Assert.True(game.Problems.Count == 0, string.Join("\n", game.Problems));
        }
    }
}
