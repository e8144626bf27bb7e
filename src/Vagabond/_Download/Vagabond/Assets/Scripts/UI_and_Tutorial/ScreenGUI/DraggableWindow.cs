/*
 * Lets the user drag a UI window with the pointer, and remembers where the window first sat so
 * that ResetPosition can put it back there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableWindow : MonoBehaviour, IDragHandler
{
    [SerializeField] private RectTransform _window;

    private Vector2 _startPosition;
    private bool _startPositionSaved;

    private RectTransform Window => _window != null ? _window : (RectTransform)transform;

    /// <summary>
    /// Only the first enable records the position, so a window that is dragged, hidden and shown
    /// again still resets to where it started.
    /// </summary>
    public void OnEnable()
    {
        if (_startPositionSaved)
        {
            return;
        }

        _startPosition = Window.anchoredPosition;
        _startPositionSaved = true;
    }

    public void ResetPosition()
    {
        if (_startPositionSaved)
        {
            Window.anchoredPosition = _startPosition;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Transform parent = Window.parent;
        // Pointer delta is in screen pixels, but anchoredPosition is in the parent's units, so the
        // delta is divided by the parent's x scale: a drag of 10 pixels at scale 2 moves the
        // window 5 units.
        float scale = parent != null ? parent.lossyScale.x : 1f;
        if (Mathf.Approximately(scale, 0f))
        {
            return;
        }

        Window.anchoredPosition += eventData.delta / scale;
    }
}
