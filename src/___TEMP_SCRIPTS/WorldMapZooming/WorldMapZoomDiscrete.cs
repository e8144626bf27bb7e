/*
 * Steps the map zoom through a serialized list of scale values, one index per scroll tick,
 * starting at the serialized index clamped into range.
 */
using UnityEngine;

public class WorldMapZoomDiscrete : WorldMapZoom
{
    [SerializeField] private float[] _zoomValues;
    [SerializeField] private int _currentZoomValueIndex;

    protected override void Awake()
    {
        base.Awake();
        _currentZoomValueIndex = Mathf.Clamp(_currentZoomValueIndex, 0, _zoomValues.Length - 1);
        SetZoom(_zoomValues[_currentZoomValueIndex]);
    }

    protected override bool CanZoom(float zoomDelta)
    {
        if (zoomDelta == 0) return false;
        // Zooming in is refused at the last value and zooming out at the first, so
        // CalculateNewZoomValue never leaves the array.
        return zoomDelta > 0 ? _currentZoomValueIndex < _zoomValues.Length - 1 : _currentZoomValueIndex > 0;
    }

    protected override float CalculateNewZoomValue(float zoomDelta)
    {
        _currentZoomValueIndex += zoomDelta > 0 ? 1 : -1;
        return _zoomValues[_currentZoomValueIndex];
    }
}
