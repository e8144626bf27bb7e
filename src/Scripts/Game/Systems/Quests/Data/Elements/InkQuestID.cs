namespace Quests
{
    /// <summary>
    /// OY that same enumeration as scenarios
    /// </summary>
    public enum InkQuestID : ushort
    {
        /// <summary>
        /// Backed by ushort. Scenario ids run from 101 to 103 and common ids from 40001 to 40004.
        /// </summary>
        None = 0,

        // scenario range
        SCENARIO = 100,
        /// <summary>
        /// The first and last members of each range are used as its bounds, so a new id has to go
        /// between them.
        /// </summary>
        PaleIsland_WeakTheEmpire = SCENARIO + 1, // start of params
        PaleIsland_FindAlvaro = SCENARIO + 2,
        PaleIsland_DestroyFort = SCENARIO + 3, // end of params - don't move it

        // common range
        COMMON = 40000,
        Small_Forest = COMMON + 1, // start of params
        Small_Mountains = COMMON + 2,
        Medium_Forest = COMMON + 3,
        Medium_Mountains = COMMON + 4, // end of params - don't move it

        /// <summary>
        /// 65535 is the largest ushort value, so no id can be placed above COUNT.
        /// </summary>
        COUNT = 65535
    }
}
