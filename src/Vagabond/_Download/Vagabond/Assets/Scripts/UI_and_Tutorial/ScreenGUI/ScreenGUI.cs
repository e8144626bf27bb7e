/*
 * Base for screens that are shown and hidden by enabling a Canvas, or a CanvasGroup when no canvas
 * is assigned. Awake wires the optional backdrop to Hide and, for overlay-managed screens, finds
 * the OverlayManager. Show and Hide then toggle visibility, the backdrop, any draggable window and
 * overlay registration in matching pairs. Both return early when the screen is already in the
 * target state, so registration and positioning happen once per change.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ScreenGUI : MonoBehaviour
{
    [FormerlySerializedAs("_backgroundForHiding2")] [SerializeField] protected BackgroundForHiding _backgroundForHiding;

    [SerializeField] protected bool _setPositionAtCursor;
    [SerializeField] protected bool _yUp;
    [SerializeField] protected Vector3 _offset;
    [SerializeField] protected Vector3 _edgeScreenOffset;

    public RectTransform VisualsRect;
    [SerializeField] protected Canvas _canvas;
    [SerializeField] protected CanvasGroup _canvasGroup;
    [SerializeField] protected bool _managedByOverlayManager;

    private bool _calledOnCurrentFrame;
    protected Overlay.OverlayManager _overlayManager;
    protected bool _showWarning = true;

    public Canvas Canvas => _canvas;

    public bool IsActive
    {
        get
        {
            if (_canvas)
            {
                return _canvas.enabled;
            }
            
            return _canvasGroup.IsVisible();
        }
    }

    protected virtual void Awake()
    {
        if (_backgroundForHiding)
        {
            _backgroundForHiding.Init(Hide);
        }
        
        if (_managedByOverlayManager)
        {
            _overlayManager = FindObjectOfType<Overlay.OverlayManager>();
        }
    }
    
    public virtual void Show()
    {
        if (IsActive)
        {
            return;
        }
        if (_canvas)
        {
            _canvas.enabled = true;
        }
        else
        {
            _canvasGroup.SetVisibility(true);
        }
        
        if (_backgroundForHiding)
        {
            _backgroundForHiding.Enable();
        }
        
        if (_setPositionAtCursor)
        {
            SetPositionAtCursor();
        }
        
        // Draggable-window calls are skipped outside play mode.
        if (Application.isPlaying)
        {
            // Show looks for a DraggableWindow on this object only, while Hide also searches its
            // children.
            var w = GetComponent<DraggableWindow>();
            if (w != null)
            {
                w.OnEnable();
            }
        }
        
        if (_managedByOverlayManager && _overlayManager)
        {
            _overlayManager.AddManagedScreen(this);
        }
    }
    
    public void ToggleShow()
    {
        if (IsActive)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }
    
    public virtual void Hide()
    {
        if (!IsActive)
        {
            return;
        }
        if (_canvas)
        {
            _canvas.enabled = false;
        }
        else
        {
            _canvasGroup.SetVisibility(false);
        }
        
        if (_backgroundForHiding)
        {
            _backgroundForHiding.Disable();
        }
        
        if (Application.isPlaying)
        {
            var w = GetComponentInChildren<DraggableWindow>();
            if (w != null)
            {
                w.ResetPosition();
            }
        }
        
        if (_managedByOverlayManager && _overlayManager)
        {
            _overlayManager.RemoveManagedScreen(this);
        }
    }

    public void SetPositionAtCursor()
    {
        if (VisualsRect == null)
        {
            Debug.LogError("Visuals rect null in " + name);
            return;
        }
        var corners = new Vector3[4];
        VisualsRect.GetWorldCorners(corners);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners[2] is
        // the top-right corner and offset runs from the rect's position to it.
        Vector3 offset = corners[2] - VisualsRect.position;

        Vector3 mousePos = Input.mousePosition;
        // With _yUp the panel is shifted up from the cursor by that offset, otherwise down.
        Vector2 pos = new Vector2(mousePos.x + offset.x + _offset.x, _yUp ? mousePos.y + offset.y + _offset.y : mousePos.y - offset.y + _offset.y);
        // Keeps half the rect's width clear of the right edge: a 400-wide rect on a 1920-wide
        // screen stops at x = 1720.
        pos.x = Mathf.Min(pos.x, Screen.width - VisualsRect.rect.width / 2);
        // Simplifies to at least half the rect's height: a 300-high rect stays at y ≥ 150.
        pos.y = Mathf.Max(pos.y, Screen.height - (Screen.height - VisualsRect.rect.height / 2));

        VisualsRect.transform.position = pos;
    }
}
