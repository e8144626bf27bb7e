/*
 * Player interact zone subtype that adds no members of its own.
 */
namespace World
{
    public class DisembarkZone : PlayerInteractZone
    {
    }
}
