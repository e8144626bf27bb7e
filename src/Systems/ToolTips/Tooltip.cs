/*
 * Lets an object act as a tooltip source. It finds the scene's TooltipManager once, and each show
 * or hide passes its own TooltipData and itself to the manager's Toggle. While shown, Update
 * re-sends that data every frame and hides the tooltip once the object leaves the active
 * hierarchy.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    public bool Active { get; private set; }

    public GUITooltipData TooltipData = new GUITooltipData();

    private bool _debugSailorView = false;

    private bool _isInitialized;

    private TooltipManager _tooltipManager;

    private void Awake()
    {
        if (_isInitialized) return;
        Init();
    }

    private void Init()
    {
        _tooltipManager = FindObjectOfType<TooltipManager>();
        // Init runs only from Awake, so if no manager is found the component stays uninitialized
        // and every show, hide and update returns early.
        _isInitialized = _tooltipManager != null;
    }

    private void Update()
    {
        if (!Active || !_isInitialized) return;

        if (!gameObject.activeInHierarchy)
        {
            ShowTooltip(false);
        }

        _tooltipManager.Toggle(TooltipData, Active, this);
    }

    public void ShowTooltip(bool mode)
    {
        if (!_isInitialized) return;

        Active = mode;
        _tooltipManager.Toggle(TooltipData, mode, this);
    }

    /// <summary>
    /// Unlike ShowTooltip(bool), this and HideTooltip do nothing while the component itself is
    /// disabled.
    /// </summary>
    public void ShowTooltip()
    {
        if (!enabled || !_isInitialized) return;
        ShowTooltip(true);
    }

    public void HideTooltip()
    {
        if (!enabled || !_isInitialized) return;
        ShowTooltip(false);
    }
}
