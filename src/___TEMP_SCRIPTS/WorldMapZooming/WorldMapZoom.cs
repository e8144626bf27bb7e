/*
 * Zooms a world map RectTransform about the cursor with the mouse wheel. Each frame it reads the
 * scroll axis and asks CanZoom. It then moves the pivot under the cursor, shifting the position so
 * the map does not jump, applies the scale from CalculateNewZoomValue, and has GUIWorldMap clamp
 * the position. Subclasses set the zoom rules by overriding those two virtual methods.
 */
using UnityEngine;
using WorldMap;

[RequireComponent(typeof(GUIWorldMap))]
public class WorldMapZoom : MonoBehaviour
{
    [SerializeField] protected RectTransform _canvasRect;
    [SerializeField] protected RectTransform _mapRect;

    [SerializeField] private GUIWorldMap _guiWorldMap;

    private Vector2 _defaultRectSize;

    protected virtual void Awake()
    {
        _defaultRectSize = _mapRect.sizeDelta;
    }

    protected void Update()
    {
        ProcessZoom();
    }

    protected virtual void ProcessZoom()
    {
        float zoomDelta = Input.GetAxis("Mouse ScrollWheel");
        if (!CanZoom(zoomDelta)) return;

        SetPivot();
        SetZoom(CalculateNewZoomValue(zoomDelta));
    }

    protected void SetZoom(float newValue)
    {
        _mapRect.localScale = newValue * Vector3.one;
        _guiWorldMap.ClampPosition(_mapRect.localPosition);
    }

    protected virtual bool CanZoom(float zoomDelta)
    {
        return true;
    }

    protected virtual float CalculateNewZoomValue(float zoomDelta)
    {
        return 0f;
    }

    /// <summary>
    /// The cursor becomes a 0..1 fraction of the map's scaled screen size, and the position is
    /// shifted by the pivot change so the map stays put. Example: pivot 0.5, cursor at three
    /// quarters of a 1000-wide map on a scale-1 canvas gives 0.75, so pivotDelta is −0.25, mapDelta
    /// is −250, and localPosition rises by 250.
    /// </summary>
    private void SetPivot()
    {
        // mouse position is not zero pivot based
        Vector3 newPivot = Input.mousePosition - GetZeroPivotPosition();

        // normalize mouse position
        Vector2 canvasSize = GetCanvasSize(true);
        Vector2 normalized = new Vector2(Mathf.Clamp01(newPivot.x / canvasSize.x),
                                         Mathf.Clamp01(newPivot.y / canvasSize.y));

        // calculate new map position
        Vector2 pivotDelta = _mapRect.pivot - normalized;
        Vector3 mapDelta = new Vector3(pivotDelta.x * canvasSize.x, pivotDelta.y * canvasSize.y);

        // store new pivot and reposition map
        _mapRect.pivot = normalized;
        _mapRect.localPosition = _mapRect.localPosition - (mapDelta / _canvasRect.transform.localScale.x);
    }

    private void ClampRect(float zoomDelta)
    {
        if (zoomDelta < 0f)
        {
            _guiWorldMap.ClampOnZoom();
        }
    }

    /// <summary>
    /// Screen position of the map's lower-left corner: its position minus the pivot fraction of its
    /// scaled size, using the canvas x scale on both axes.
    /// </summary>
    private Vector3 GetZeroPivotPosition()
    {
        return new Vector3(
            _mapRect.transform.position.x - _canvasRect.transform.localScale.x * _mapRect.pivot.x * _mapRect.sizeDelta.x * _mapRect.localScale.x,
            _mapRect.transform.position.y - _canvasRect.transform.localScale.x * _mapRect.pivot.y * _mapRect.sizeDelta.y * _mapRect.localScale.y,
            0);
    }

    /// <summary>
    /// Returns the map's size in screen units, with the map's own scale applied when _scaled is
    /// true.
    /// </summary>
    private Vector2 GetCanvasSize(bool _scaled = true)
    {
        return _canvasRect.transform.localScale.x * new Vector2(
            _mapRect.sizeDelta.x * (_scaled ? _mapRect.localScale.x : 1),
            _mapRect.sizeDelta.y * (_scaled ? _mapRect.localScale.y : 1));
    }
}
