/*
 * InteractableObject subclass with no members of its own.
 */
namespace Interactables
{
    public class SailorAsInteractable : InteractableObject
    {
    }
}
