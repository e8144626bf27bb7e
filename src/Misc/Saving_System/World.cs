/*
 * Gathers world state from the running scene into a WorldData on Save, and fills it from another
 * Data on Load. Save finds its sources with FindObjectOfType. It records the randomizer's invoke
 * count, the current region and each region's revealed fog, the player ship's pose and the game
 * time. It also records passed and explored flags for each marker, and the selections and state
 * arrays of each encounter entry.
 */
using System.Collections.Generic;
using global::World;
using Ship;

namespace SaveSystem
{
    public class World : SaveableEntity
    {
        /// <summary>
        /// The auto-property initializer runs before the SaveableEntity constructor, so that
        /// constructor's reflection reads this instance rather than null.
        /// </summary>
        public WorldData WorldData { get; private set; } = new WorldData();

        public override void Save()
        {
            // Each lookup returns null when no such object is in the scene, and the member
            // accesses below would then throw, so Save needs all four objects present.
            var playerShipEnd = UnityEngine.Object.FindObjectOfType<PlayerShipRefs>();
            var worldInitializer = UnityEngine.Object.FindObjectOfType<WorldInitializer>();
            var travelSystem = UnityEngine.Object.FindObjectOfType<TravelSystem>();
            var guiWorldMap = UnityEngine.Object.FindObjectOfType<WorldMap.GUIWorldMap>();

            WorldData.RandomInvokesCount.Value = AlvaNex.Randomizer.InvokesCount;

            WorldData.CurrentRegionID.Value = (int)travelSystem.CurrentRegionID.Value;
            // There is one slot per entry of RegionsData, addressed by list position, while the
            // fog lookup below is keyed by each region's ScenarioRegionID. For example, if
            // position 0 holds ScenarioRegionID 5, slot 0 stores region 5's fog.
            WorldData.FogRevealedPositionsX.Value = new List<int>[travelSystem.RegionsData.Count];
            WorldData.FogRevealedPositionsY.Value = new List<int>[travelSystem.RegionsData.Count];
            for (int i = 0; i < WorldData.FogRevealedPositionsX.Value.Length; i++)
            {
                WorldData.FogRevealedPositionsX.Value[i] = new List<int>();
                WorldData.FogRevealedPositionsY.Value[i] = new List<int>();
                for (var j = 0; j < guiWorldMap.FogRevealedPositions[travelSystem.RegionsData[i].ScenarioRegionID].Count; j++)
                {
                    // Each revealed position is split into parallel X and Y lists that share index
                    // j.
                    WorldData.FogRevealedPositionsX.Value[i].Add(guiWorldMap.FogRevealedPositions[travelSystem.RegionsData[i].ScenarioRegionID][j].x);
                    WorldData.FogRevealedPositionsY.Value[i].Add(guiWorldMap.FogRevealedPositions[travelSystem.RegionsData[i].ScenarioRegionID][j].y);
                }
            }


            WorldData.PlayerShipPositionX.Value = playerShipEnd.EntityTransform.position.x;
            WorldData.PlayerShipPositionZ.Value = playerShipEnd.EntityTransform.position.z;
            // Only the Y Euler angle of the rotation is kept, alongside the X and Z position.
            WorldData.PlayerShipRotationY.Value = playerShipEnd.EntityTransform.rotation.eulerAngles.y;

            // The time fields are narrowed: Day to ushort, Hour and Minutes to byte.
            WorldData.GameTimeDays.Value = (ushort)GameTimeManager.Me.GameTime.Day;
            WorldData.GameTimeHours.Value = (byte)GameTimeManager.Me.GameTime.Hour;
            WorldData.GameTimeMinutes.Value = (byte)GameTimeManager.Me.GameTime.Minutes;

            // Both flag arrays are sized to the marker count and indexed in the same order as
            // AllMarkersData.
            WorldData.WorldObjectsCount.Value = (ushort)worldInitializer.AllMarkersData.Length;
            WorldData.WorldObjectsPassedStates.Value = new SaveSystemHelpers.BoolID[worldInitializer.AllMarkersData.Length];
            WorldData.WorldObjectsExploredStates.Value = new SaveSystemHelpers.BoolID[worldInitializer.AllMarkersData.Length];

            for (int i = 0; i < worldInitializer.AllMarkersData.Length; i++)
            {
                WorldData.WorldObjectsPassedStates.Value[i] = SaveSystemHelpers.ToBoolID(worldInitializer.AllMarkersData[i].IsPassed.Value);
                WorldData.WorldObjectsExploredStates.Value[i] = SaveSystemHelpers.ToBoolID(worldInitializer.AllMarkersData[i].IsExplored.Value);
            }

            var encountersHolder = UnityEngine.Object.FindObjectOfType<Encounters.EncountersHolder>();

            // index advances once per encounter entry, while coreIndex advances once per feature
            // state across all entries, which flattens them. For example, entries with 2 and 3
            // feature states fill core slots 0–1 and 2–4.
            int coreIndex = 0;
            int index = 0;
            foreach (var entry in encountersHolder.EncounterDataEntries)
            {
                // These arrays and the encounter state arrays are written into here, not
                // allocated, so they must already hold a slot for every entry and every flattened
                // state.
                WorldData.SelectedPointIDs.Value[index] = entry.Value.SelectedPointsIDs;
                WorldData.SelectedChainIDs.Value[index] = entry.Value.SelectedChainsIDs;

                var encountersID = new List<byte>();
                for (var j = 0; j < entry.Value.NextEncountersToPlayIDs.Count; j++)
                {
                    encountersID.Add(entry.Value.NextEncountersToPlayIDs[j].Value);
                }

                WorldData.NextEncounterToPlayIDs.Value[index] = encountersID;

                var featureStates = new List<int[]>();
                for (var j = 0; j < entry.Value.FeaturesStates.Count; j++)
                {
                    var next = entry.Value.FeaturesStates[j];
                    featureStates.Add(next);
                }

                var attitudesStates = new List<int[]>();
                for (var j = 0; j < entry.Value.AttitudeStates.Count; j++)
                {
                    var next = entry.Value.AttitudeStates[j];
                    attitudesStates.Add(next);
                }

                var attemptsStates = new List<int[]>();
                for (var j = 0; j < entry.Value.AttemptsStates.Count; j++)
                {
                    var next = entry.Value.AttemptsStates[j];
                    attemptsStates.Add(next);
                }

                // The loop count comes from featureStates, and the attitude and attempt lists are
                // read with the same j, so each entry needs at least as many of those as feature
                // states. Each slot is cleared before AddRange, so earlier contents are not kept.
                for (var j = 0; j < featureStates.Count; j++)
                {
                    WorldData.EncountersFeatureStates.Value[coreIndex].Clear();
                    WorldData.EncountersFeatureStates.Value[coreIndex].AddRange(featureStates[j]);

                    WorldData.EncountersAttitudeStates.Value[coreIndex].Clear();
                    WorldData.EncountersAttitudeStates.Value[coreIndex].AddRange(attitudesStates[j]);

                    WorldData.EncountersAttemptsStates.Value[coreIndex].Clear();
                    WorldData.EncountersAttemptsStates.Value[coreIndex].AddRange(attemptsStates[j]);

                    coreIndex++;
                }

                index++;
            }

            var markerSpotsDistanceChecker = UnityEngine.Object.FindObjectOfType<MarkersSpotsDistanceChecker>();
            WorldData.MarkersSpotsExploredStates.Value = new SaveSystemHelpers.BoolID[worldInitializer.AllMarkersData.Length];
            for (int i = 0; i < worldInitializer.AllMarkersData.Length; i++)
            {
                if (!worldInitializer.AllMarkersData[i].IsPassed.Value)
                {
                    MarkerSpotStateContainer markerSpot = null;
                    for (int j = 0; j < markerSpotsDistanceChecker.AllMarkerSpots.Count; j++)
                    {
                        if (markerSpotsDistanceChecker.AllMarkerSpots[j].WorldObjectMarker.MarkerData == (worldInitializer.AllMarkersData[i]))
                        {
                            markerSpot = markerSpotsDistanceChecker.AllMarkerSpots[j];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load delegates entirely to WorldData.Init with the given data.
        /// </summary>
        public override void Load(Data data) { WorldData.Init(data); }
    }
}
