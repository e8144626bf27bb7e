namespace Rations
{
    /// <summary>
    /// Backed by byte with no 0 member, so default(RationModeID) is an unnamed value. Modes run
    /// from 1 to 4.
    /// </summary>
    public enum RationModeID : byte
    {
        // main

        Hunger = 1, // doesnt eat at all - no hp restoring - actually we need now 0 food consumption/distribution

        /// <summary>
        /// Half feeds two mouths per food point, so 10 sailors take 5 points. Double gives each
        /// sailor 2, so 10 sailors take 20.
        /// </summary>
        Half = 2, // 1 food point for 2 mouths
        Standard = 3, // each day food morale is set to veryhappy - there will be no loss of morale
        Double = 4, // 2 food point for each mouth

        /// <summary>
        /// One past Double (4).
        /// </summary>
        Count = 5,
    } 
}
