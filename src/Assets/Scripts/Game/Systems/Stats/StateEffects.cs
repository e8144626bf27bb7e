namespace Stats
{
    /// <summary>
    /// Each State of a Stat has m-number of state effects
    /// </summary>
    public enum StateEffectID
    {
        /// <summary>
        /// OBSOLETE entries 2..5 keep their numbers so live entries 6..11 do not shift.
        /// </summary>
        None = 0,
        SailorsBonusStats = 1,

        OBSOLETESailPower_BowFactor = 2,
        OBSOLETESailPower_ForeFactor = 3,
        OBSOLETESailPower_MainFactor = 4,
        OBSOLETESailPower_MizzenFactor = 5,

        CrewHealthAdditionalDecrease = 6,
        CritChanceAdditional = 7,
        ReloadTimeMultiplier = 8,
        ShootingAccuracyAdditional = 9,

        SailsPowerFactor = 10,
        LoyaltyChangePerDay = 11
    }
}
