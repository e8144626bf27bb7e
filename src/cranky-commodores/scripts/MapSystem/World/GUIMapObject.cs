/*
 * Base for map UI elements holding a rect and an icon; Init resizes the rect, treating Vector2.one
 * as a request to keep the prefab's size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WorldMap {
    public class GUIMapObject : MonoBehaviour {
        [SerializeField]
        protected RectTransform _rect;
        [SerializeField]
        protected Image _icon;

        public RectTransform Rect => _rect;

        public void Init(Vector2 rectSize) {
            if (rectSize != Vector2.one)
                _rect.sizeDelta = rectSize;
        }
    }
}
