/*
 * Interactable object type adding nothing to its base class.
 */
namespace Interactables
{
    public class SteeringWheel : InteractableObject
    {
    }
}
