/*
 * Interactable object type that adds nothing to InteractableObject.
 */
namespace Interactables
{
    public class AnchorObject : InteractableObject
    {
    }
}
