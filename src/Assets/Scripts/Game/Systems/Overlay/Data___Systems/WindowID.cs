/*
 * Identifies overlay windows by fixed values, from None at 0 to Rations at 8.
 */
namespace Overlay
{
    public enum WindowID
    {
        None = 0,
        GameMenu = 1,
        Map = 2,
        CaptainJournal = 3,
        Crew = 4,
        Quests = 5,
        ShipResources = 6,
        Tutorial = 7,
        Rations = 8,
    }
}
