/*
 * Zooms a UI RectTransform toward a target scale that scroll input sets within a range. Each frame
 * it eases the scale there and nudges the position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIScrollZoom : MonoBehaviour, IScrollHandler
{
    [SerializeField]
    private float minZoom;
    [SerializeField]
    private float maxZoom;
    [SerializeField]
    private float zoomSpeed;
    [SerializeField]
    private float moveSpeed;

    [SerializeField]
    private RectTransform target;

    private Vector3 _targetPosition;
    private Vector3 _targetZoom;


    private void Start()
    {
        _targetZoom = target.localScale;
    }

    public void OnScroll(PointerEventData eventData)
    {
        _targetPosition = MousePos();
        // The step scales with frame time: scroll 1, deltaTime 0.02 and zoomSpeed 5 add 0.1 before
        // clamping.
        float _currentZoom = Mathf.Clamp(_targetZoom.x + eventData.scrollDelta.y * Time.deltaTime * zoomSpeed, minZoom, maxZoom);
        _targetZoom = new Vector3(_currentZoom, _currentZoom, _currentZoom);
    }

    private void Update()
    {
        // The scale moves at one unit per second, whatever zoomSpeed is.
        target.localScale = Vector3.MoveTowards(target.localScale, _targetZoom, Time.deltaTime);
        if (Vector3.Distance(target.localScale, _targetZoom) > 0.01f)
        {
            // While the scale is more than 0.01 from target, the rect drifts opposite the cursor's
            // direction from screen centre at moveSpeed per second.
            Vector2 _currentPos = target.localPosition - _targetPosition.normalized * (moveSpeed * Time.deltaTime);
            target.localPosition = _currentPos;
        }
    }
    private Vector3 MousePos()
    {
        return new Vector3(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2);
    }
}
