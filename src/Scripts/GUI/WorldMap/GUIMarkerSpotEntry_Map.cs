/*
 * Shows a marker spot on the world map with its map sprite and base colour. The map can highlight
 * it by pulsing the icon colour and enlarging it until selection is turned off.
 */
using DG.Tweening;
using UnityEngine;
using World;

namespace WorldMap
{
    public class GUIMarkerSpotEntry_Map : GUIMapObject
    {
        [SerializeField] private Color _highlightColor;
        public MarkerSpotStateContainer MarkerSpotStateContainer { get; private set; }

        public void Init(MarkerSpotStateContainer markerSpotStateContainer, Vector2 rectSize)
        {
            // Base initialisation runs first; the icon is then hidden for spots not flagged
            // ShowOnMap.
            Init(rectSize);
            MarkerSpotStateContainer = markerSpotStateContainer;
            _icon.enabled = markerSpotStateContainer.MarkerSpot.ShowOnMap;
            _icon.sprite = MarkerSpotStateContainer.MarkerSpot.SpriteOnMap;
            _icon.color = MarkerSpotStateContainer.MarkerSpot.BaseColor;
        }

        public void ToggleSelection(bool mode)
        {
            if (mode)
            {
                _icon
                    .DOColor(_highlightColor, 1f).SetLoops(-1, LoopType.Yoyo);

                transform.localScale = Vector3.one * 1.5f;
            }
            else
            {
                _icon.DOKill();

                _icon.color = MarkerSpotStateContainer.MarkerSpot.BaseColor;
                transform.localScale = Vector3.one;
            }
        }
    }
}
