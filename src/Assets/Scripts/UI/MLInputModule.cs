/*
 * Extends the standalone input module to publish, each frame and as a reactive ID, which hoverable
 * sits under the left mouse pointer, searching up from the hovered object. Nothing hovered gives
 * the default ID.
 */
using Hoverable;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class MLInputModule : StandaloneInputModule
{
    public ReactiveProperty<HoverableID> CurrentHoverableID { get; } = new ReactiveProperty<HoverableID>();

    public GameObject CurrentlyFocusedObject => GetLastPointerEventData(kMouseLeftId)?.pointerEnter;

    private void Update()
    {
        GameObject focusedObject = CurrentlyFocusedObject;
        Hoverable.Hoverable hoverable = focusedObject != null ? focusedObject.GetComponentInParent<Hoverable.Hoverable>() : null;
        CurrentHoverableID.Value = hoverable != null ? hoverable.HoverableID : default;
    }
}
