/*
 * Contract for drag-and-drop GUI items that take Unity pointer events; IsDraggable says whether an
 * item can be dragged.
 */
using UnityEngine.EventSystems;

namespace DragnDrop
{
    public interface IDraggable
    {
        bool IsDraggable { get; }

        void OnBeginDrag(PointerEventData eventData);
        void OnDrag(PointerEventData eventData);
        void OnEndDrag(PointerEventData eventData);
        void OnDrop(PointerEventData eventData);
    }
}
