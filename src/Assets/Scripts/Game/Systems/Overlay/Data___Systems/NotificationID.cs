/*
 * Identifies notification kinds by explicit values from 0 to 12, with None as 0. Entry 6 is still
 * declared, under an OBSOLETE prefix.
 */
namespace Notifications
{
    public enum NotificationID
    {
        None = 0,
        SailorDied = 1,

        StatChangeState = 2,

        SailorLevelUp = 3,

        QuestCompleted = 4,

        SailorIncapacitated = 5,

        OBSOLETESailorSick = 6,

        SailorCured = 7,

        CaptainLevelUp = 8,

        OnTakeLoot = 9,

        SailorDisloyal = 10,

        SailorLoyal = 11,

        SailorHasNoSpec = 12,
    }
}
