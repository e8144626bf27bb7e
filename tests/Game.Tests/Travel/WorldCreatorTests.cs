using System.Collections.Generic;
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
            // A fixed seed fixes both the loot's cells and the count of draws checked below.
            AlvaNex.Randomizer.SetSeed(12345);

            WorldData world = new WorldCreator().ScenarioMapPresetToWorldData(scenario, data.WorldObjectsData, data.EncountersData);

            Assert.Equal(regions.Select(r => (int)r.ScenarioRegionID), world.WorldRegionIDs.Value);
            Assert.Equal((int)regions[0].ScenarioRegionID, world.CurrentRegionID.Value);
            Assert.Equal(scenario.ScenarioMapPreset.StartGameTime.Hour, world.GameTimeHours.Value);
            Assert.Equal(regions.Select(r => r.RegionPreset.WorldSize.x), world.WorldRegionSizesX.Value);

            // The world draws as many of the seed's numbers as it did with every object in a fixed cell: the wind, drawn
            // after it, stays the seed's.
            Assert.Equal(24, AlvaNex.Randomizer.InvokesCount);

            // Region after region, each object at the centre of the cell its preset gives or, for the loot, of a cell that
            // the seed draws, in its own grid; the tiny grid's cells that they stand in are taken.
            int first = 0, firstTaken = 0;
            for (int r = 0; r < regions.Count; r++)
            {
                RegionPreset preset = regions[r].RegionPreset;
                // A region's objects are a run of WorldRegionIDsSize[r] entries in the flat
                // arrays, starting where the previous run ends; ToDictionary throws if a region
                // holds one WorldObjectID twice.
                var objects = Enumerable.Range(first, world.WorldRegionIDsSize.Value[r]).ToDictionary(i => (WorldObjectID)world.WorldObjectsIDs.Value[i],
                    i => new Vector3(world.WorldObjectsPositionsX.Value[i], world.WorldObjectsPositionsY.Value[i], world.WorldObjectsPositionsZ.Value[i]));
                var tinyCells = new List<Vector2Int>();
                // Stepping the enum from Big to Tiny reaches every grid only while Big is its
                // lowest value, Tiny its highest and none is skipped.
                for (var grid = MapGridSizeID.Big; grid <= MapGridSizeID.Tiny; grid++)
                {
                    foreach (var placed in preset.ObjectsByGridSizeIDForPreConfiguredPlacing(grid))
                        Assert.Equal(preset.GetCellCenterPosition(placed.CellID.x, placed.CellID.y, grid), objects[placed.WorldObjectID]);
                    foreach (var drawn in preset.ObjectsByGridSizeIDForRandomPlacing(grid))
                        Assert.Contains(objects[drawn.WorldObjectID], CellCentres(preset, grid).Select(c => c.Item2));
                    if (grid == MapGridSizeID.Tiny)
                        tinyCells.AddRange(CellCentres(preset, grid).Where(c => objects.ContainsValue(c.Item2)).Select(c => c.Item1));
                }
                // The taken cells are a flat list too, sliced per region by
                // WorldRegionTinyGridFreeCellsIDsSize.
                var taken = world.TinyGridOccupiedCellsIDs.Value.Skip(firstTaken).Take(world.WorldRegionTinyGridFreeCellsIDsSize.Value[r]);
                // Both sides are sorted, so only which cells are taken is checked, not the order
                // they were taken in.
                Assert.Equal(tinyCells.OrderBy(c => c.x).ThenBy(c => c.y), taken.Select(c => new Vector2Int(c[0], c[1])).OrderBy(c => c.x).ThenBy(c => c.y));
                first += world.WorldRegionIDsSize.Value[r];
                firstTaken += world.WorldRegionTinyGridFreeCellsIDsSize.Value[r];
            }

            // Another seed floats the loot elsewhere, and leaves the other objects where they stand.
            AlvaNex.Randomizer.SetSeed(54321);
            WorldData other = new WorldCreator().ScenarioMapPresetToWorldData(scenario, data.WorldObjectsData, data.EncountersData);
            foreach (WorldObjectID id in new[] { WorldObjectID.si_Tutorial, WorldObjectID.Imperial_Patrol_0, WorldObjectID.TradeShip_0, WorldObjectID.Barrel, WorldObjectID.Chest })
                Assert.Equal(id != WorldObjectID.Barrel && id != WorldObjectID.Chest, Position(world, id) == Position(other, id));

            // The ship starts on the west edge of the first region, in the middle row, heading for the region's centre.
            RegionPreset start = regions[0].RegionPreset;
            // Integer division picks the middle row: 5 rows give row 2, 4 rows also give row 2.
            Vector3 shipStart = start.GetCellCenterPosition(0, start.GridNetByGridSizeID(MapGridSizeID.Tiny).CellsCounts.y / 2, MapGridSizeID.Tiny);
            Assert.Equal((shipStart.x, shipStart.z), (world.PlayerShipPositionX.Value, world.PlayerShipPositionZ.Value));
            // -shipStart looks from the start cell toward the world origin; the yaw is compared to
            // 3 decimals.
            Assert.Equal(Quaternion.LookRotation(-shipStart.normalized).eulerAngles.y, world.PlayerShipRotationY.Value, 3);

            // Only the island has encounters: its one point, the point's one chain, the chain's first encounter next, and the
            // encounter's start features from its preset.
            int island = System.Array.IndexOf(world.WorldObjectsIDs.Value, (ushort)WorldObjectID.si_Tutorial);
            EncounterParams hermit = data.EncountersData.Encounters.Single(e => e.EncounterID == EncounterID.SCENARIO);
            Assert.Equal(new[] { (ushort)island }, world.WorldObjectIDsWithEncounterData.Value);
            // [0] is the island, the only object with encounter data.
            Assert.Equal(new byte[] { 0 }, world.SelectedPointIDs.Value[0]);
            Assert.Equal(new byte[] { 0 }, world.SelectedChainIDs.Value[0]);
            Assert.Equal(new byte[] { 0 }, world.NextEncounterToPlayIDs.Value[0]);
            Assert.Equal(hermit.StartFeaturesStatePresets, world.EncountersFeatureStates.Value[world.EncountersStatesIndexes.Value[0][0]]);
        }

        /// <summary>
        /// Every cell of the grid with its centre, column by column.
        /// </summary>
        private static IEnumerable<(Vector2Int, Vector3)> CellCentres(RegionPreset preset, MapGridSizeID grid)
        {
            Vector2Int counts = preset.GridNetByGridSizeID(grid).CellsCounts;
            for (int x = 0; x < counts.x; x++)
                for (int y = 0; y < counts.y; y++)
                    yield return (new Vector2Int(x, y), preset.GetCellCenterPosition(x, y, grid));
        }

        /// <summary>
        /// IndexOf gives the first match across all regions; an absent ID gives -1 and the indexing
        /// throws.
        /// </summary>
        private static Vector3 Position(WorldData world, WorldObjectID id)
        {
            int i = System.Array.IndexOf(world.WorldObjectsIDs.Value, (ushort)id);
            return new Vector3(world.WorldObjectsPositionsX.Value[i], world.WorldObjectsPositionsY.Value[i], world.WorldObjectsPositionsZ.Value[i]);
        }
    }
}
