/*
 * Interactable object type that declares nothing of its own.
 */
namespace Interactables
{
    public class MopTheDeckPoint : InteractableObject
    {
    }
}
