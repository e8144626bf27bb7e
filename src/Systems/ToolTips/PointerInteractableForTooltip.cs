/*
 * Shows a tooltip while the pointer hovers and hides it on exit. A left click calls an overridable
 * hook, which by default raises the public callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerInteractableForTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] protected Tooltip _tooltip;

    public Action OnLeftMouseClick;

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        _tooltip.ShowTooltip();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        _tooltip.HideTooltip();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            LeftMouseClick();
        }
    }

    /// <summary>
    /// Subclasses can override this hook; the callback then fires only if they call the base
    /// method.
    /// </summary>
    protected virtual void LeftMouseClick()
    {
        OnLeftMouseClick?.Invoke();
    }
}
