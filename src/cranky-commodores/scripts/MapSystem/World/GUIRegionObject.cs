/*
 * Map UI marker for a world object: Init records its WorldObjectMarker and relative position,
 * sizes it, sets the icon and an optional water image, and moves the water image under a given
 * parent.
 */
using TMPro;
using AlvaNex;
using UnityEngine;
using UnityEngine.UI;
using World;

namespace WorldMap {
    public class GUIRegionObject : GUIMapObject {
        [SerializeField]
        private TextMeshProUGUI _locationNameText;
        [SerializeField]
        private Image _water;

        public WorldObjectMarker Marker { get; private set; }

        public Vector3 RelativePos { get; private set; }

        public void Init(WorldObjectMarker marker,  Vector3 relativePos, Sprite sprite, Sprite water, Vector2 rectSize, RectTransform waterParent) {
            Marker = marker;
            RelativePos = relativePos;

            Init(rectSize);
            
            _icon.sprite = sprite;
            _water.sprite = water;
            _water.rectTransform.SetParent(waterParent);
            // The first sibling renders first, so the water image sits behind the parent's other
            // children.
            _water.rectTransform.SetAsFirstSibling();
            
            // Unity's object-to-bool conversion hides the water image when no water sprite is
            // given.
            _water.enabled = water;
        }
    }
}
