using System.Linq;
using Encounters;
using SaveSystem;
using UnityEngine;
using World;
using WorldMap;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Travel
{
    public class WorldCreatorTests
    {
        // A new game's world, as GlobalInitializer makes it from the scenario's map preset.
        [Fact]
        public void ANewWorldPlacesEachRegionsObjectsInTheirCellsAndGivesTheIslandItsEncounters()
        {
            var data = Host.GameData.Create();
            var scenario = data.Scenarios.Single(s => s.Name == "The Pale Islands");
            var regions = scenario.ScenarioMapPreset.ScenarioRegions;
            AlvaNex.Randomizer.SetSeed(12345);

            WorldData world = new WorldCreator().ScenarioMapPresetToWorldData(scenario, data.WorldObjectsData, data.EncountersData);

            Assert.Equal(regions.Select(r => (int)r.ScenarioRegionID), world.WorldRegionIDs.Value);
            Assert.Equal((int)regions[0].ScenarioRegionID, world.CurrentRegionID.Value);
            Assert.Equal(scenario.ScenarioMapPreset.StartGameTime.Hour, world.GameTimeHours.Value);
            Assert.Equal(regions.Select(r => r.RegionPreset.WorldSize.x), world.WorldRegionSizesX.Value);

            // Region after region, each object at the centre of the cell its preset gives, and only those cells are taken.
            int first = 0, firstTaken = 0;
            for (int r = 0; r < regions.Count; r++)
            {
                RegionPreset preset = regions[r].RegionPreset;
                var placed = preset.ObjectsByGridSizeIDForPreConfiguredPlacing(MapGridSizeID.Tiny);
                var objects = Enumerable.Range(first, world.WorldRegionIDsSize.Value[r]).Select(i => ((WorldObjectID)world.WorldObjectsIDs.Value[i],
                    new Vector3(world.WorldObjectsPositionsX.Value[i], world.WorldObjectsPositionsY.Value[i], world.WorldObjectsPositionsZ.Value[i])));
                Assert.Equal(placed.Select(o => (o.WorldObjectID, preset.GetCellCenterPosition(o.CellID.x, o.CellID.y, MapGridSizeID.Tiny))).OrderBy(o => o.WorldObjectID),
                    objects.OrderBy(o => o.Item1));
                var taken = world.TinyGridOccupiedCellsIDs.Value.Skip(firstTaken).Take(world.WorldRegionTinyGridFreeCellsIDsSize.Value[r]);
                Assert.Equal(placed.Select(o => o.CellID).OrderBy(c => c.x), taken.Select(c => new Vector2Int(c[0], c[1])).OrderBy(c => c.x));
                first += world.WorldRegionIDsSize.Value[r];
                firstTaken += world.WorldRegionTinyGridFreeCellsIDsSize.Value[r];
            }

            // The ship starts on the west edge of the first region, in the middle row, heading for the region's centre.
            RegionPreset start = regions[0].RegionPreset;
            Vector3 shipStart = start.GetCellCenterPosition(0, start.GridNetByGridSizeID(MapGridSizeID.Tiny).CellsCounts.y / 2, MapGridSizeID.Tiny);
            Assert.Equal((shipStart.x, shipStart.z), (world.PlayerShipPositionX.Value, world.PlayerShipPositionZ.Value));
            Assert.Equal(Quaternion.LookRotation(-shipStart.normalized).eulerAngles.y, world.PlayerShipRotationY.Value, 3);

            // Only the island has encounters: its one point, the point's one chain, the chain's first encounter next, and the
            // encounter's start features from its preset.
            int island = System.Array.IndexOf(world.WorldObjectsIDs.Value, (ushort)WorldObjectID.si_Tutorial);
            EncounterParams hermit = data.EncountersData.Encounters.Single(e => e.EncounterID == EncounterID.SCENARIO);
            Assert.Equal(new[] { (ushort)island }, world.WorldObjectIDsWithEncounterData.Value);
            Assert.Equal(new byte[] { 0 }, world.SelectedPointIDs.Value[0]);
            Assert.Equal(new byte[] { 0 }, world.SelectedChainIDs.Value[0]);
            Assert.Equal(new byte[] { 0 }, world.NextEncounterToPlayIDs.Value[0]);
            Assert.Equal(hermit.StartFeaturesStatePresets, world.EncountersFeatureStates.Value[world.EncountersStatesIndexes.Value[0][0]]);
        }
    }
}
