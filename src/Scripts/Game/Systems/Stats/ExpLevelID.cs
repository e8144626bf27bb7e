/*
 * Declares byte-sized experience levels from Landsman at 1 to Specialist at 4, with COUNT at 5.
 */
namespace Stats
{
    public enum ExpLevelID : byte
    {
        None = 0,
        Landsman = 1,
        Seaman = 2,
        AbleSeaman = 3,
        Specialist = 4,

        COUNT
    }
}
