/*
 * Serializable effect ID and value for a stat state, with a helper that turns an effect into a
 * short line of text; IDs without a case give an empty string.
 */
using System;
using UnityEngine;

namespace Stats
{
    [Serializable]
    public class StateEffect
    {
        [SerializeField]private StateEffectID _effectID;
        [SerializeField] private float _value;

        public StateEffectID EffectID => _effectID;
        public float Value => _value;
        
        public static string GetEffectDescription(StateEffect stateEffect)
        {
            string result = "";

            switch (stateEffect._effectID)
            {
                case StateEffectID.SailorsBonusStats:
                    result = $"Changes all sailors stats by {Sign(stateEffect.Value)}{stateEffect.Value}";
                    break;
                case StateEffectID.SailsPowerFactor:
                    // Value is a fraction shown as a percent with no decimals: 0.8 gives Sail
                    // power 80%.
                    result = $"Sail power {stateEffect.Value * 100:F0}%";
                    break;
                case StateEffectID.CritChanceAdditional:
                    // 0.05 gives Crit chance +5%.
                    result = $"Crit chance {Sign(stateEffect.Value)}{stateEffect.Value * 100:F0}%";
                    break;
                case StateEffectID.ReloadTimeMultiplier:
                    result = $"Cannons reloading time {Sign(stateEffect.Value)}{stateEffect.Value * 100:F0}%";
                    break;
                case StateEffectID.ShootingAccuracyAdditional:
                    result = $"Shooting accuracy {Sign(stateEffect.Value)}{stateEffect.Value}";
                    break;
            }

            return result;
        }

        private static string Sign(float v)
        {
            // Negative values get no sign here because their own minus already shows, e.g. -0.2
            // gives -20%.
            return v >= 0 ? "+" : "";
        }
    }
}
