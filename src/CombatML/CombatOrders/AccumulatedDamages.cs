/*
 * Holds the damage totals for hull, sails, guns and morale, plus a timer and an active flag. Clear
 * zeroes the totals and the timer, then turns the flag back on.
 */
using UnityEngine;

namespace Combat.Naval
{
    /// <summary>
    /// Damages accumulate for a bit instead of being all dealt at once
    /// </summary>
    public class AccumulatedDamages
    {
        public float CurrentDamageTimer { get; set; }
        
        public bool IsActive { get; set; }
        
        public float HullDamage { get; set; }
        
        public float SailsDamage { get; set; }
        
        public float GunsDamage { get; set; }
        
        public float MoraleDamage { get; set; }
        
        /// <summary>
        /// Static, so one 0.2 second value serves all instances; the setter is private and no code
        /// here changes it.
        /// </summary>
        public static float WaitForDamageTimer { get; private set; } = 0.2f;

        public void Clear()
        {
            CurrentDamageTimer = 0f;
            
            HullDamage = 0f;
            SailsDamage = 0f;
            GunsDamage = 0f;
            MoraleDamage = 0f;
            
            // After Clear the batch is marked active, not idle.
            IsActive = true;
        }
    }
}
