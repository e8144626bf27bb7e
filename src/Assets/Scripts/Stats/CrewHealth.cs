/*
 * Stat with no overrides, keeping every default behaviour of Stat.
 */
namespace Stats
{
    public class CrewHealth : Stat
    {
        public CrewHealth(StatParams statParams) : base(statParams)
        {
        }
    }
}
