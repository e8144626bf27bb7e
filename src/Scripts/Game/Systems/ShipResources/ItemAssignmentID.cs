/*
 * Declares byte-sized item assignment targets numbered 1 to 9. COUNT follows Halt and so equals
 * 10.
 */
namespace ShipResources
{
    public enum ItemAssignmentID : byte
    {
        None = 0,
        SailorInEncounter = 1,
        Captain = 2,
        Riggers = 3,
        Cannons = 4,
        Helm = 5,
        Cook = 6,
        Blacksmith = 7,
        Decoration = 8,
        Halt = 9,

        COUNT
    }
}
