/*
 * Interactable object type with no members beyond its base.
 */
namespace Interactables
{
    public class TakeFoodPoint : InteractableObject
    {
    }
}
