/*
 * Whether an interactable object is intact or broken; Intact is default.
 */
namespace Interactables
{
    public enum InteractableObjectStateType
    {
        Intact,
        Broken,
    }
}
