/*
 * Serializable data for one scenario region, edited in the inspector and read by the map UI. It
 * holds the region preset and a position relative to the map canvas. It also has sprites for the
 * current, selected and unselected states and for the name, plus a display name. Finally it lists
 * the world objects to inject and the quest scenarios belonging to the region. GUIRegion checks
 * that last list in SetQuest.
 */
using System;
using System.Collections.Generic;
using Quests;
using UnityEngine;
using World;

namespace WorldMap {
    [Serializable]
    public class ScenarioRegionWrapper {
        [SerializeField]
        private ScenarioRegionID _scenarioRegionID;
        [SerializeField]
        private RegionPreset _regionPreset;
        [SerializeField]
        private Vector2 _canvasPositionRelative;
        [SerializeField]
        private Sprite _spriteCurrent;
        [SerializeField]
        private Sprite _spriteSelected;
        [SerializeField]
        private Sprite _spriteNotSelected;
        [SerializeField]
        private Sprite _spriteNameText;
        
        [SerializeField]
        private string _name;
        [SerializeField]
        private List<WorldObjectID> _scenarioObjectsToInject = new ();
        [SerializeField]
        private List<QuestScenarioID> _scenariosInRegion = new ();

        public ScenarioRegionID ScenarioRegionID => _scenarioRegionID;

        public RegionPreset RegionPreset => _regionPreset;

        public Vector2 CanvasPositionRelative => _canvasPositionRelative;

        public Sprite SpriteCurrent => _spriteCurrent;

        public Sprite SpriteSelected => _spriteSelected;

        public Sprite SpriteNotSelected => _spriteNotSelected;

        public Sprite SpriteNameText => _spriteNameText;

        public string Name => _name;

        public List<WorldObjectID> ScenarioObjectsToInject => _scenarioObjectsToInject;

        public List<QuestScenarioID> ScenariosInRegion => _scenariosInRegion;

        /// <summary>
        /// Only the ID is set; the lists start empty and every other field keeps its default until
        /// filled in the inspector.
        /// </summary>
        public ScenarioRegionWrapper(ScenarioRegionID scenarioRegionID) {
            _scenarioRegionID = scenarioRegionID;
        }
    }
}
