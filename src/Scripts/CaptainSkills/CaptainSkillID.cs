/*
 * Identifies captain skills. The values feed expedition, encounter, crew, order, damage,
 * navigation, hull, repair and speed bonuses.
 */
namespace CaptainSkills
{
    public enum CaptainSkillID
    {
        /// <summary>
        /// None is zero, so a default value means no skill.
        /// </summary>
        None = 0,

        Expedition_Bargain_Bonus,
        Expedition_Diplomacy_Bonus,
        Expedition_Combat_Bonus_Sniff,
        Expedition_Combat_Reload_Fasta,
        EncounterBoolBonus,
        Crew_Combat_Bonus,
        Crew_Fitness_Bonus,
        Crew_Perception_Bonus,
        Crew_Limit_Bonus,
        BetterOrder_Maneuver,
        BetterOrder_MakeEveryShotCount,
        BetterOrder_FastReloading,
        DamageBonus_RoundShot,
        Decrease_Headwind_Penalty,
        Decrease_Shoals_Damage,
        Decrease_Hunters_Level,
        Hull_Bonus,
        Repair_Efficiency_Bonus,
        Ship_Speed_Boost,

        /// <summary>
        /// COUNT follows the 19 skills and None, so its value is 20, the number of entries before
        /// it.
        /// </summary>
        COUNT
    }
}
