/*
 * Identifies trait effects by consecutive values 1 to 16 after None: attributes, daily gains,
 * losses from failures and other modifiers. Count is 17, one past Marksmanship.
 */
namespace Traits
{
    public enum TraitEffectID
    {
        None = 0,

        Fighter = 1,
        Deckhand = 2,
        Perception = 3,

        Crafting = 4,

        MoraleGainPerDay = 5,
        HealthGainPerDay = 6,

        MoraleLossFromFailures = 7,
        HealthLossFromFailures = 8,

        CarryWeight = 9,

        CombatStrength = 10,

        GatheringSpeed = 11,

        ExperienceGain = 12,

        Cleanliness = 13,

        HullChange = 14,

        LoyaltyChangePerDay = 15,

        Marksmanship = 16,

        Count = 17
    }
}
