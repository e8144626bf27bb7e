/*
 * Zooms the map smoothly between _minZoom and _maxZoom, changing the scale by _zoomSpeed times the
 * scroll delta; a zero delta is refused.
 */
using UnityEngine;

public class WorldMapZoomSmooth : WorldMapZoom
{
    [SerializeField] private float _minZoom = 1f;
    [SerializeField] private float _maxZoom = 3f;
    [SerializeField] private float _zoomSpeed = 1f;

    protected override bool CanZoom(float zoomDelta)
    {
        // (Negative)Zoom out or (Positive)Zoom in
        return (zoomDelta < 0 && _mapRect.localScale.x > _minZoom)
            || (zoomDelta > 0 && _mapRect.localScale.x < _maxZoom);
    }

    protected override float CalculateNewZoomValue(float zoomDelta)
    {
        // Example: scale 2.9, speed 1 and delta 0.2 give 3.1, clamped to 3.
        return Mathf.Clamp(_mapRect.localScale.x + _zoomSpeed * zoomDelta, _minZoom, _maxZoom);
    }
}
