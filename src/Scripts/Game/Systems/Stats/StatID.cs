namespace Stats
{
    /// <summary>
    /// Statistics logic to achive the following goals:
    /// 1.the heap of ifs has to be reduced
    /// 2.assign 1 property to several different sprites of icons
    /// </summary>
    public enum StatID
    {
        /// <summary>
        /// letter ranking
        /// </summary>
        None = 0,
        /// <summary>
        /// Per-sailor stats take 50..52. Per-ship stats start after the GLOBALSTATS marker at 200.
        /// </summary>
        Health = 50,
        Morale = 51,
        Loyalty = 52,

        /// <summary>
        /// GLOBALSTATS is a range marker, not a stat. Global stats run from 201 to 208.
        /// </summary>
        GLOBALSTATS = 200,

        OBSOLETECrewMorale = 201,

        ShipCleanliness = 202,

        /// <summary>
        /// probably some kind of experience stat. Maybe limit the captains level by ship level? it opens new lvl4 blueprints etc.
        /// </summary>
        ShipHull = 203,
        ShipGuns = 204,
        Sailing = 205,
        Repairs = 206,
        CrewFatigue = 207,
        OBSOLETECrewHealth = 208
    }
}
