/*
 * Holds the flags for one sailor slot, set once in the constructor and read-only afterwards.
 * GUISailorInteractable checks them before dragging, unassigning and swapping on drop.
 */
namespace Workplaces
{
    public class GUISailorInteractableParams
    {
        public bool AssignByClick { get; private set; }

        public bool IsDraggable { get; private set; }

        public bool IsDynamicEntry { get; private set; }

        public GUISailorInteractableParams(bool assignByClick, bool isDraggable, bool isDynamicEntry)
        {
            AssignByClick = assignByClick;
            IsDraggable = isDraggable;
            IsDynamicEntry = isDynamicEntry;
        }
    }
}
