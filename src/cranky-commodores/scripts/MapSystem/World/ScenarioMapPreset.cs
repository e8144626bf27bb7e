/*
 * Asset for one scenario map: its list of region wrappers, a fixed seed and the start game time.
 * Actualize adds a wrapper for each ScenarioRegionID from Cornford upward whose name is not all
 * uppercase and that has no wrapper yet. New wrappers are appended at the end of the list, so list
 * order does not follow enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WorldMap {
    [Serializable, CreateAssetMenu(menuName = "WorldMap/New scenario map preset")]
    public class ScenarioMapPreset : ScriptableObject {
        [SerializeField]
        private ScenarioRegionID _scenarioGroupID;
        [SerializeField]
        private List<ScenarioRegionWrapper> _scenarioRegions = new ();
        [SerializeField]
        private int _hardcodedSeed;
        [SerializeField, Header("Start time")]
        private GameTime _startGameTime;

        public List<ScenarioRegionWrapper> ScenarioRegions => _scenarioRegions;

        public int HardCodedSeed => _hardcodedSeed;

        public GameTime StartGameTime => _startGameTime;

        private void Actualize() {
            foreach (ScenarioRegionID item in ScenarioRegionID.GetValues(typeof(ScenarioRegionID))) {
                if (item < ScenarioRegionID.Cornford)
                    continue;
                if (item.ToString().All(Char.IsUpper))
                    continue;
                if (_scenarioRegions.FirstOrDefault(t => t.ScenarioRegionID == item) != null) continue;
                _scenarioRegions.Add(new ScenarioRegionWrapper(item));
            }
        }
    }
}
