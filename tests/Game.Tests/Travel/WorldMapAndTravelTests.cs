using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.Tests.Saves;
using GUIMarkerSpots;
using Ship;
using UnityEngine;
using World;
using WorldMap;
using Xunit;
using Host = global::Start;
using Object = UnityEngine.Object;

namespace Game.Tests.Travel
{
    // A new game of the host's scenario, played from the start: the world map and a travel to the second region, the
    // region's objects around the ship, and an island's encounter.
    public class WorldMapAndTravelTests
    {
        /// <summary>
        /// The caller owns the runs and disposes of them; each test takes them with using.
        /// </summary>
        private static HostRuns NewGame()
        {
            var runs = new HostRuns();
            runs.Boot();
            runs.NewGameUpToBegin();
            runs.Begin();
            Host.Player.Frames(30);
            return runs;
        }

        /// <summary>
        /// Steps at most `most` frames and stops early once done holds; done is checked once more
        /// after the last frame, and with most = 0 no frame runs.
        /// </summary>
        private static bool FramesUntil(Func<bool> done, int most)
        {
            for (int frame = 0; frame < most && !done(); frame++)
                Host.Player.Frames(1);
            return done();
        }

        /// <summary>
        /// Single throws unless the region holds exactly one spot of that object.
        /// </summary>
        private static MarkerSpotStateContainer Spot(WorldObjectID id) =>
            Object.FindObjectOfType<MarkersSpotsDistanceChecker>().MarkerSpotsInRegion
                .Single(p => p.Key.WorldObjectParams.WorldObjectID == id).Value;

        [Fact]
        public void TheWorldMapShowsTheRegionWithItsFogAndTheTravelNotesOfTheSecondRegionButNoTravelToTheCurrentOne()
        {
            using HostRuns runs = NewGame();
            var map = Object.FindObjectOfType<GUIWorldMap>();
            var fog = (Dictionary<ScenarioRegionID, float[]>)typeof(GUIWorldMap).GetField("FogPixelsAlpha", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(map);
            // A fog pixel counts as uncovered once its alpha is below 1.
            int Uncovered() => fog[ScenarioRegionID.PI_OuterIsles].Count(a => a < 1f);

            // The region map: the region's name, the fog gone where the ship is, and the legend's entry highlights the island's spot.
            runs.Do("key M");
            Assert.Contains("MapHeader: Outer Isles", runs.Screen());
            // Kept so the count after sailing can be compared with it.
            int uncoveredOnOpen = Uncovered();
            Assert.True(uncoveredOnOpen > 0);
            var islandOnMap = Object.FindObjectsOfType<GUIMarkerSpotEntry_Map>()
                .Single(e => e.MarkerSpotStateContainer.WorldObjectMarker.WorldObjectParams.WorldObjectID == WorldObjectID.si_Tutorial);
            runs.Do("hover LegendDisembark");
            // Hovering the legend entry scales the island's spot to 1.5; unhovering returns it to
            // 1.
            Assert.Equal(Vector3.one * 1.5f, islandOnMap.transform.localScale);
            runs.Do("unhover LegendDisembark");
            Assert.Equal(Vector3.one, islandOnMap.transform.localScale);

            // The ship sails on and uncovers more of the fog.
            runs.Do("key M", "key W", "key W", "key W", "click SpeedX3Button");
            Host.Player.Frames(150);
            Assert.True(Uncovered() > uncoveredOnOpen);

            // The world map: the current region has no travel button; the second one shows the days and the food of the way.
            runs.Do("key M", "click WorldMapTabButton", "click Region_0");
            // The current region is Region_0: selecting it gives no travel button at all.
            Assert.Null(Host.Player.Find("TravelButton"));
            runs.Do("click Region_1", "click TravelButton");
            TravelData travel = Object.FindObjectOfType<TravelSystem>().TravelData;
            List<string> notes = runs.Screen().Where(s => s.StartsWith("TravelNoteText: ")).ToList();
            // The notes are taken in screen order: days first, food second.
            Assert.Equal($"TravelNoteText: {AlvaNex.Calcs.MinutesToDays(travel.TotalDistanceInMinutes.Value)} days of travel", notes[0]);
            // A positive whole number with no leading zero.
            Assert.Matches("^TravelNoteText: [1-9][0-9]* food will be spent$", notes[1]);

            // Another ration for the way changes the food it takes.
            runs.Do("click TravelRationButton");
            Assert.NotEqual(notes[1], runs.Screen().First(s => s.EndsWith(" food will be spent")));
            Assert.Empty(runs.Problems);
        }

        [Fact]
        public void ATravelRunsWithTheClockHasItsDailyEventAndEndsInTheSecondRegionWithItsMarkersAroundTheShip()
        {
            using HostRuns runs = NewGame();
            var travel = Object.FindObjectOfType<TravelSystem>();
            // The way's event, set to happen once a day on average (its mean is in hours): it comes on the first day.
            var events = (TravelEvent[])typeof(TravelSystem).GetField("_allTravelEvents", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(travel);
            // A mean of 24 hours lets the 60 frames below reach the event on the first day.
            Host.Build.Set(events[0], "_meanHoursToHappen", 24);
            int startDay = GameTimeManager.Me.GameTime.Day;

            runs.Do("key M", "click WorldMapTabButton", "click Region_1", "click TravelButton", "click StartTravelButton");
            Assert.Equal(GameModeID.Travel, GameMode.Me.GameModeID);
            Assert.True(FramesUntil(() => travel.IsInTravelEvent, 60));
            Assert.Equal(startDay + 1, GameTimeManager.Me.GameTime.Day);
            Assert.Contains("InkHeader: Harbor the dying", runs.Screen());
            // No other region can be chosen on the way.
            runs.Do("click InkChoice_0", "click Region_0");
            Assert.Contains("RegionInfoName: Renegade Waters", runs.Screen());

            runs.Do("click ContinueTravelButton");
            // Short of food on the long way, the crew's morale and then its loyalty fall: it mutinies, a promise settles it.
            Assert.True(FramesUntil(() => GameMode.Me.GameModeID == GameModeID.Ink, 600));
            Assert.Contains("InkHeader: Mutiny", runs.Screen());
            runs.Do("click InkChoice_1", "click ContinueTravelButton");
            Assert.True(FramesUntil(() => !travel.IsTravelling.Value, 600));
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.Equal(ScenarioRegionID.PI_Renegades, travel.CurrentRegionID.Value);
            // At least as many days as the way itself takes.
            Assert.True(GameTimeManager.Me.GameTime.Day - startDay >= AlvaNex.Calcs.MinutesToDays(travel.TravelData.TotalDistanceInMinutes.Value));
            Assert.Contains("MapHeader: Renegade Waters", runs.Screen());

            // The ship comes in on the region's west edge, where it came from; the region's objects load around it. The chest
            // floats where the seed put it, 2.3 km off: its spot shows only within its sight.
            runs.Do("key M");
            Host.Player.Frames(30);
            Transform shipTransform = Object.FindObjectOfType<PlayerShipRefs>().EntityTransform;
            Vector3 ship = shipTransform.position;
            RegionPreset region = travel.CurrentRegionParams.RegionPreset;
            // Only x is checked: the west edge is column 0 of the tiny grid.
            Assert.Equal(region.GetCellCenterPosition(0, 0, MapGridSizeID.Tiny).x, ship.x, 3);
            // Its bow points the way it came on the map, from the first region to this one.
            Vector2 way = travel.RegionsData.Single(r => r.ScenarioRegionID == ScenarioRegionID.PI_Renegades).CanvasPositionRelative
                - travel.RegionsData.Single(r => r.ScenarioRegionID == ScenarioRegionID.PI_OuterIsles).CanvasPositionRelative;
            // Atan2(x, y) measures from the map's up toward its right, like the ship's yaw: a way
            // of (1, 0) gives 90. DeltaAngle wraps at 360, so 359 against 1 counts as 2 apart.
            Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(way.x, way.y) * Mathf.Rad2Deg, shipTransform.eulerAngles.y), -2f, 2f);
            var markers = Object.FindObjectOfType<RegionInitializer>().MarkersInCurrentRegion;
            // The chest is the only object in this region.
            Assert.Equal(new[] { WorldObjectID.Chest }, markers.Select(m => m.WorldObjectParams.WorldObjectID).OrderBy(id => id));
            Assert.All(markers, m => Assert.Equal(MarkerState.Activated, m.MarkerState));
            MarkerSpotStateContainer chest = Spot(WorldObjectID.Chest);
            // Beyond its sight, so its spot stays off and no distance shows.
            Assert.True(chest.LastDistanceToPlayer > MarkerSpotDistances.GetDistance(chest.MarkerSpot.MarkerSpotVisibilityID));
            Assert.False(chest.IsActive.Value);
            Assert.DoesNotContain(runs.Screen(), s => s.StartsWith("MarkerDistance: "));
            Assert.Empty(runs.Problems);
        }

        [Fact]
        public void TheRegionAroundTheShipLoadsItsWorldObjectsAndShowsTheSpotsWithinTheirSight()
        {
            using HostRuns runs = NewGame();

            var markers = Object.FindObjectOfType<RegionInitializer>().MarkersInCurrentRegion;
            Assert.All(markers, m =>
            {
                Assert.Equal(MarkerState.Activated, m.MarkerState);
                // Each loaded world object stands exactly on its marker.
                Assert.Equal(m.transform.position, m.WorldObject.Value.transform.position);
            });
            Assert.IsType<Island>(markers.Single(m => m.WorldObjectParams.WorldObjectID == WorldObjectID.si_Tutorial).WorldObject.Value);
            Assert.IsType<LootBox>(markers.Single(m => m.WorldObjectParams.WorldObjectID == WorldObjectID.Barrel).WorldObject.Value);

            // The island's spot is seen from far, the barrel's only from near: only the island's is on screen, with its distance.
            MarkerSpotStateContainer island = Spot(WorldObjectID.si_Tutorial), barrel = Spot(WorldObjectID.Barrel);
            Assert.True(island.LastDistanceToPlayer < MarkerSpotDistances.GetDistance(island.MarkerSpot.MarkerSpotVisibilityID));
            Assert.True(barrel.LastDistanceToPlayer > MarkerSpotDistances.GetDistance(barrel.MarkerSpot.MarkerSpotVisibilityID));
            Assert.True(island.IsActive.Value);
            Assert.False(barrel.IsActive.Value);
            var onScreen = Object.FindObjectsOfType<GUIMarkerSpotEntry_Screen>();
            Assert.Equal(new[] { island }, onScreen.Select(e => e.MarkerSpotStateContainer));
            // Distance divided by 185.2 to one decimal: 370.4 shows as "2.0".
            Assert.Equal(new[] { $"MarkerDistance: {island.LastDistanceToPlayer / 185.2f:F1} <size=16>mi</size>" },
                runs.Screen().Where(s => s.StartsWith("MarkerDistance: ")));
            Assert.Empty(runs.Problems);
        }

        [Fact]
        public void SailingIntoTheIslandsZoneAndPressingInteractOpensItsEncounter()
        {
            using HostRuns runs = NewGame();
            MarkerSpotStateContainer island = Spot(WorldObjectID.si_Tutorial);
            // Out of the island's zone at the start there is no interact button text.
            Assert.DoesNotContain("InteractButtonText: Interact", runs.Screen());

            runs.Do("key W", "key W", "key W", "click SpeedX3Button");
            // At triple speed the ship must reach the zone within 400 frames.
            Assert.True(FramesUntil(() => island.InteractIsPossible.Value, 400));
            Assert.Contains("InteractButtonText: Interact", runs.Screen());

            runs.Do("click InteractButton");
            Assert.Equal(GameModeID.Ink, GameMode.Me.GameModeID);
            Assert.Contains("EncounterName: The hermit's cove", runs.Screen());
            runs.Do("click ReturnToShipButton");
            Assert.Equal(GameModeID.Sailing, GameMode.Me.GameModeID);
            Assert.Empty(runs.Problems);
        }
    }
}
