/*
 * Identifies six professions at 1 to 6, with None at 0 and Count at 7.
 */
namespace Workplaces
{
    public enum ProfessionID
    { 
        None = 0, 
        Fishermen = 1,
        Blacksmiths = 2,
        Carpenters = 3,
        Cooks = 4, 
        Movers = 5,
        Repairers = 6,
        Count = 7
    }
}
