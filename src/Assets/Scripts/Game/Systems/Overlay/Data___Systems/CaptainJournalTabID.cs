/*
 * Identifies the two journal tabs, with Info as 0 and Quests as 1.
 */
namespace Quests
{
    public enum CaptainJournalTabID
    {
        Info = 0,
        Quests = 1,
    }
}
