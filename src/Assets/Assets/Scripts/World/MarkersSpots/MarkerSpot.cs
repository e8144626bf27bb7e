/*
 * Holds the shared data for a marker shown in the world: an optional quest binding, a type tag, a
 * visibility range and a base colour. It also holds separate show flags and sprites for the
 * screen, compass and map. Subclasses can override only the sprite getters. Range lookups go
 * through MarkerSpotDistances with the visibility ID.
 */
using Quests;
using UnityEngine;

namespace World
{
    public abstract class MarkerSpot : MonoBehaviour
    {
        public Vector3 PointForRaycast { get; set; }
        
        public Quests.QuestScenarioID BoundQuestScenarioID { get; private set; }
        public void BindQuestScenarioID(Quests.QuestScenarioID questScenarioID)
        {
            BoundQuestScenarioID = questScenarioID;
        }
        /// <summary>
        /// A spot counts as quest-bound exactly when its bound ID differs from
        /// QuestScenarioID.None, which is the default until BindQuestScenarioID is called.
        /// </summary>
        public bool IsScenarioQuestBoundToSpot => BoundQuestScenarioID != QuestScenarioID.None;

        /// <summary>
        /// Values are explicit because Unity stores enum fields as integers, so renumbering would
        /// change what serialized spots mean.
        /// </summary>
        public enum Type
        {
            Quest = 0,
            Disembark = 1,
            POI = 2,
            Port = 3,
            LootBox = 4,
            EnemyShip = 5,
            Repair = 6,
        }

        public Type MarkerType;

        /// <summary>
        /// Passed to MarkerSpotDistances.GetDistance to get the range, in world units, at which
        /// this spot is visible.
        /// </summary>
        [SerializeField] protected MarkerSpotVisibilityID _markerSpotVisibilityID;
        [SerializeField] private Color _baseColor;

        public MarkerSpotVisibilityID MarkerSpotVisibilityID => _markerSpotVisibilityID;
        public Color BaseColor => _baseColor;
        [SerializeField] protected bool _showOnScreen = true;
        public bool ShowOnScreen => _showOnScreen;
        [SerializeField] protected Sprite _spriteOnScreen;
        public virtual Sprite SpriteOnScreen => _spriteOnScreen;
        [SerializeField] protected bool _showOnCompass = true;
        public bool ShowOnCompass => _showOnCompass;
        [SerializeField] protected Sprite _spriteOnCompass;
        public virtual Sprite SpriteOnCompass => _spriteOnCompass;
        [SerializeField] protected bool _showOnMap = true;
        public bool ShowOnMap => _showOnMap;
        [SerializeField] protected Sprite _spriteOnMap;
        public virtual Sprite SpriteOnMap => _spriteOnMap;
        public bool ForcedHidden { get; set; }
        /// <summary>
        /// The inspector shows the tooltip as a text box of 4 to 20 lines.
        /// </summary>
        [TextArea(4, 20)]
        public string TooltipHeader;
    }
}
