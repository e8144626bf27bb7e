/*
 * A serialized pair of an effect ID and a signed value that a trait adds to a sailor's totals,
 * plus the starting total for each effect ID.
 */
using UnityEngine;

namespace Traits
{
    [System.Serializable]
    public class TraitEffectParams
    {
        [SerializeField] private TraitEffectID _traitEffectID;
        [SerializeField] private sbyte _value;
        
        public TraitEffectID TraitEffectID => _traitEffectID;
        public sbyte Value => _value;

        /// <summary>
        /// MoraleLossFromFailures, HealthLossFromFailures and ExperienceGain start at 1, and every
        /// other listed ID starts at 0. SailorTraits.Init seeds its totals from these values.
        /// </summary>
        public static sbyte DefaultValueForTraitEffect(TraitEffectID traitEffectID)
        {
            switch (traitEffectID)
            {
                case TraitEffectID.None:
                case TraitEffectID.Fighter:
                case TraitEffectID.Deckhand:
                case TraitEffectID.Perception:
                case TraitEffectID.Crafting:
                case TraitEffectID.MoraleGainPerDay:
                case TraitEffectID.HealthGainPerDay:
                case TraitEffectID.CarryWeight:
                case TraitEffectID.CombatStrength:
                case TraitEffectID.GatheringSpeed:
                case TraitEffectID.Cleanliness:
                case TraitEffectID.HullChange:
                case TraitEffectID.LoyaltyChangePerDay:
                case TraitEffectID.Marksmanship:
                case TraitEffectID.Count:
                    return 0;
                case TraitEffectID.MoraleLossFromFailures:
                case TraitEffectID.HealthLossFromFailures:
                case TraitEffectID.ExperienceGain:
                    return 1;
                default:
                    // Any enum value not listed above lands here, so a TraitEffectID missing from
                    // both groups makes Init throw.
                    throw new System.ArgumentOutOfRangeException(nameof(traitEffectID), traitEffectID, null);
            }
        }
    }
}
