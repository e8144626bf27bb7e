/*
 * InteractableObject subclass that declares no members of its own.
 */
namespace Interactables
{
    public class WorkplaceStandByPoint : InteractableObject
    {
    }
}
