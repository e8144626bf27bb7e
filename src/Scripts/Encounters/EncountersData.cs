/*
 * Holds the serialized list of encounter parameters as a ScriptableObject asset, with private
 * upkeep routines. These routines fill in missing entries from the EncounterID enum, sort the list
 * by name or by ID, and log entries that lack start presets or a quest knot name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Encounters
{
    [CreateAssetMenu(menuName = "Encounters/Encounters collection")]
    public class EncountersData : ScriptableObject {
        [SerializeField]
        private List<EncounterParams> _encounters = new List<EncounterParams>();

        public List<EncounterParams> Encounters => _encounters;

        private void Actualize() {
            // Walks from SCENARIO up to, but not including, Encounter_9_HARBOR_THE_DYING, skipping
            // undefined numbers and names made only of capitals; SCENARIO has 8 letters and 8
            // capitals, so it gets no entry.
            for (EncounterID i = EncounterID.SCENARIO; i < EncounterID.Encounter_9_HARBOR_THE_DYING; i += 1) {
                if (Enum.IsDefined(typeof(EncounterID), i) && i.ToString().Count(char.IsLetter) != i.ToString().Count(char.IsUpper)) {
                    // Existing entries are left untouched; only IDs with no entry are appended.
                    if(_encounters.FirstOrDefault(t => t.EncounterID == i) == null) {
                        _encounters.Add(new EncounterParams(i));
                    }
                }
            }
        }

        private void SortByName() {
            _encounters.Sort((encounterParams, paramsOther) => ReferenceEquals(this, paramsOther) ? 0 : paramsOther == null ? 1 : string.Compare(encounterParams.Name, paramsOther.Name, StringComparison.Ordinal));
        }
        private void SortByEnum() {
            _encounters.Sort((encounterParams, paramsOther) => {
                if (ReferenceEquals(this, paramsOther)) return 0;
                if (paramsOther == null) return 1;
                return encounterParams.EncounterID.CompareTo(paramsOther.EncounterID);
            });
        }

        private void CheckEncounters() {
            for (int i = 0; i < _encounters.Count; i++) {
                if (_encounters[i].StartFeaturesStatePresets == null || _encounters[i].StartFeaturesStatePresets.Length == 0) {
                    Debug.LogError($"No start state presets in {_encounters[i].EncounterID}, adding default 0");
                    // The entry is repaired in place, not just reported.
                    _encounters[i].StartFeaturesStatePresets_DEFAULT();
                }

                // Only an exactly empty name is reported; a null name passes this check.
                if (_encounters[i].QuestKnotName == string.Empty) {
                    Debug.LogError($"No QuestKnotName in {_encounters[i].EncounterID}");
                }
            }
        }
    }
}
