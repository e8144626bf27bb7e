/*
 * Marker spot that swaps in scenario sprites for map, compass and screen while a scenario quest is
 * bound to it, and otherwise falls back to the base sprites.
 */
namespace World
{
    using UnityEngine;

    /// <summary>
    /// object containing disembark point in non instantiate marker spot
    /// </summary>
    public class DisembarkSpot : MarkerSpot
    {
        /// <summary>
        /// These are read only while IsScenarioQuestBoundToSpot is true; a field left unset then
        /// yields no sprite.
        /// </summary>
        [SerializeField]
        private Sprite _scenarioSpriteOnMap;
        [SerializeField]
        private Sprite _scenarioSpriteOnCompass;
        [SerializeField]
        private Sprite _scenarioSpriteOnScreen;
        
        public override Sprite SpriteOnMap => IsScenarioQuestBoundToSpot ? _scenarioSpriteOnMap : _spriteOnMap;
        public override Sprite SpriteOnCompass => IsScenarioQuestBoundToSpot ? _scenarioSpriteOnCompass : _spriteOnCompass;
        public override Sprite SpriteOnScreen => IsScenarioQuestBoundToSpot ? _scenarioSpriteOnScreen : _spriteOnMap;
    }
}
