/*
 * Lists the sailor backgrounds: None is zero, and Count sits one past the last background.
 */
namespace GameSetup
{
    public enum SailorBackgroundID
    {
        None = 0,

        Artisan,
        Beggar,

        Count
    }
}
