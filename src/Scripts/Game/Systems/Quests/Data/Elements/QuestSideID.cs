/*
 * Numbers side quests 1 to 7 as 16-bit values. Count is 8, one above AnotherSide7.
 */
namespace Quests
{
    public enum QuestSideID : ushort
    {
        None = 0,

        // daily
        Side1 = 1,
        Side2 = 2,
        Side3 = 3,
        Side4 = 4,
        Side5 = 5,

        // weekly
        Side6 = 6,
        AnotherSide7 = 7,
        // monthly ...
        Count = 8
    }
}
