/*
 * Declares byte-sized sailor specializations 1 to 7 after None, with Count implicitly becoming 8.
 */
namespace Stats
{
    public enum SailorSpecializationID : byte
    {
        None = 0,
        Rigger = 1,
        Helmsman = 2,
        Gunner = 3,
        Pathfinder = 4,
        Artisan = 5,
        Cook = 6,
        Soldier = 7,

        Count
    }
}
