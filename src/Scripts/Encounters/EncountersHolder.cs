/*
 * Builds a lookup from world markers to saved encounter data. Init walks the parallel arrays of
 * WorldData with one index i: the object ID at i selects the marker, and the selected points,
 * chains, next encounters and state indexes at i form that marker's entry.
 */
using SaveSystem;
using System.Collections.Generic;
using UnityEngine;
using World;

namespace Encounters
{
    public class EncountersHolder : MonoBehaviour
    {
        public Dictionary<MarkerData, EncounterDataEntry> EncounterDataEntries { get; protected set; } = new Dictionary<World.MarkerData, EncounterDataEntry>();

        public void Init(MarkerData[] markersData, WorldData worldData) {
            for (int i = 0; i < worldData.WorldObjectIDsWithEncounterData.Value.Length; i++) {
                // The world object ID is cast to int and used directly as an index into
                // markersData.
                MarkerData pirateShipMarkerData = markersData[(int)worldData.WorldObjectIDsWithEncounterData.Value[i]];

                List<int> encountersStates = new List<int>();
                // The number of states read follows the count of selected points, so
                // EncountersStatesIndexes[i] must hold at least that many values.
                for (int j = 0; j < worldData.SelectedPointIDs.Value[i].Count; j++) {
                    encountersStates.Add(worldData.EncountersStatesIndexes.Value[i][j]);
                }

                List<int[]> featuresStates = new List<int[]>(),
                    attitudeStates = new List<int[]>(),
                    attemptsStates = new List<int[]>();
                // Each state index points into the shared feature, attitude and attempts lists;
                // indexes [4, 7] copy entries 4 and 7 of each list into arrays.
                for (int j = 0; j < encountersStates.Count; j++) {
                    List<int> loadedFeatureStates = worldData.EncountersFeatureStates.Value[encountersStates[j]];
                    featuresStates.Add(loadedFeatureStates.ToArray());

                    List<int> loadedAttitudeState = worldData.EncountersAttitudeStates.Value[encountersStates[j]];
                    attitudeStates.Add(loadedAttitudeState.ToArray());

                    List<int> loadedAttemptsState = worldData.EncountersAttemptsStates.Value[encountersStates[j]];
                    attemptsStates.Add(loadedAttemptsState.ToArray());
                }

                EncounterDataEntry entry = new EncounterDataEntry(i, worldData.SelectedPointIDs.Value[i],
                    worldData.SelectedChainIDs.Value[i], worldData.NextEncounterToPlayIDs.Value[i], featuresStates, attitudeStates, attemptsStates);
                // Dictionary.Add throws on an existing key, so a second Init call, or two IDs that
                // map to one marker, fails here.
                EncounterDataEntries.Add(pirateShipMarkerData, entry);
            }
        }
    }
}
