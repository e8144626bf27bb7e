/*
 * Tracks a shield amount in front of one ship system and reports through a callback when the
 * shield is used up.
 */
using System;

namespace Combat.Naval
{
    public class ShipSystemShield
    {
        #region Fields

        private Action _onShieldDestroyed;

        #endregion

        #region Properties

        public Stats.StatID ShipSystemID { get; private set; }
        public float ShieldAmount { get; private set; }

        #endregion

        #region Methods

        public ShipSystemShield(Stats.StatID shipSystemID, float shieldAmount, Action onShieldDestroyed)
        {
            ShipSystemID = shipSystemID;
            ShieldAmount = shieldAmount;
            _onShieldDestroyed = onShieldDestroyed;
        }

        /// <summary>
        /// Returns what is left, which can go negative: 5 shield hit by 8 returns -3. The callback
        /// fires on every call that leaves the amount at or below zero, not just the first.
        /// </summary>
        public float DecreaseShield(float amount)
        {
            ShieldAmount -= amount;

            if (ShieldAmount <= 0f)
                _onShieldDestroyed?.Invoke();

            return ShieldAmount;
        }

        /// <summary>
        /// No upper limit is applied.
        /// </summary>
        public void IncreaseShield(float amount)
        {
            ShieldAmount += amount;
        }

        #endregion
    }
}
