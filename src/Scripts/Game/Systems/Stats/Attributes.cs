/*
 * Declares sailor attributes 1 to 4 in a byte, with COUNT implicitly equal to 5.
 */
namespace Stats
{
    public enum SailorAttributeID : byte
    {
        None = 0,

        Deckhand = 1,
        Fighter = 2,
        Perception = 3,
        Marksmanship = 4,

        COUNT
    }
}
