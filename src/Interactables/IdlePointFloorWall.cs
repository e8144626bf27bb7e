/*
 * Interactable object type with no members beyond InteractableObject's.
 */
namespace Interactables
{
    public class IdlePointFloorWall : InteractableObject
    {
    }
}
