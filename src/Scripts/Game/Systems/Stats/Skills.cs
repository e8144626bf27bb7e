namespace Stats
{
    /// <summary>
    /// Each id is the previous one plus 1, so inserting a member renumbers every later skill. The
    /// #N comments mark the running value.
    /// </summary>
    public enum SkillID : ushort
    {
        /// <summary>
        /// THESE GUYS WORK LIKE TRAITS.
        /// </summary>
        None = 0,

        /// <summary>
        /// generotory: level 1: 0
        /// </summary>
        LessFood = None + 1,

        /// <summary>
        /// morale is constantly high: 0
        /// </summary>
        BonusMorale = LessFood + 1,

        /// <summary>
        /// loyalty is constantly high: 0
        /// </summary>
        BonusLoyalty = BonusMorale + 1,

        /// <summary>
        /// fearless : ship exp + 5 after every encounter
        /// natural sm: sailor exp + 5 after every encounter
        /// </summary>
        BonusFitnessPerception = BonusLoyalty + 1,

        /// <summary>
        /// Equals 5: LessFood 1, BonusMorale 2, BonusLoyalty 3, BonusFitnessPerception 4.
        /// </summary>
        BonusLoyaltyMoraleNaval = BonusFitnessPerception + 1, // #5

        /// <summary>
        /// toughened: level 1: 15% health
        /// </summary>
        BonusHealth = BonusLoyaltyMoraleNaval + 1,

        /// <summary>
        /// toughened: level 1: 25%
        /// </summary>
        LessDamageInEncounters = BonusHealth + 1,

        /// <summary>
        /// quick loader: level 1: 15% shooting damage
        /// </summary>
        ThirdShotIsCritical = LessDamageInEncounters + 1,

        /// <summary>
        /// 1 level - rations morale effects all reduced to 1 on high and -1 on low
        /// </summary>
        BonusRationEffects = ThirdShotIsCritical + 1,

        /// <summary>
        /// Equals 10. BonusHealth through BonusRationEffects take 6..9.
        /// </summary>
        BonusCombatIfPerception = BonusRationEffects + 1, // #10

        /// <summary>
        /// bulletproof 1 level: 
        /// </summary>
        MoraleNotAffectLoyaty = BonusCombatIfPerception + 1,

        /// <summary>
        /// eagle eye: 15% 
        /// </summary>
        EagleEyes = MoraleNotAffectLoyaty + 1,

        /// <summary>
        /// natural genius: level 1: +5 exp after every encounter
        /// </summary>
        AnalyticalMind = EagleEyes + 1,

        /// <summary>
        /// skilled technicians: 15% less damage to all grid tasks
        /// </summary>
        SeamanTraining = AnalyticalMind + 1,

        /// <summary>
        /// caution-is-for-weaklings level 1: 15% sailors spotted
        /// </summary>
        CautionIsForWeaklings = SeamanTraining + 1, // #15

        /// <summary>
        /// Continues at 16, after CautionIsForWeaklings (15).
        /// </summary>
        BetterRations = CautionIsForWeaklings + 1,
        Cooking2 = BetterRations + 1,
        PersonalGift = Cooking2 + 1,
        ThickSkinned = PersonalGift + 1,
        InHiding = ThickSkinned + 1, // #20
        GunMaster = InHiding + 1,
        Sharpshooters = GunMaster + 1,
        Scouts = Sharpshooters + 1,
        Medics = Scouts + 1,
        TotFightersKenny = Medics + 1, // #25
        ReflexesKenny = TotFightersKenny + 1,
        DeadeyeKay = ReflexesKenny + 1,

        /// <summary>
        /// Equals 28, one past DeadeyeKay (27). With None included, that is also the number of
        /// members.
        /// </summary>
        Count
    }

    /// <summary>
    /// First is 0, so a level can index a zero-based array directly.
    /// </summary>
    public enum SkillLevel : byte
    {
        First,
        Second,
        Third,
        Fourth,
    }
}
