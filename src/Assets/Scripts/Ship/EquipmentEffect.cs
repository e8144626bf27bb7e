/*
 * Describes one equipment bonus as an effect ID paired with a value, and formats it as display
 * text.
 */
using System;
using UnityEngine;

namespace Ship
{
    [Serializable]
    public class EquipmentEffect
    {
        [SerializeField] private EquipmentEffectID _equipmentEffectID;
        [SerializeField] private float _effectValue;

        public EquipmentEffectID EquipmentEffectID => _equipmentEffectID;
        public float EffectValue => _effectValue;

        private bool IsFloatBonus()
        {
            // Depends on enum order: only IDs declared strictly between the FLOATBONUS and
            // EXISTBONUS markers get a numeric prefix.
            return _equipmentEffectID > EquipmentEffectID.FLOATBONUS && _equipmentEffectID < EquipmentEffectID.EXISTBONUS;
        }

        private bool NeedSign()
        {
            // CannonDamage and CannonReloadTime are printed without a sign prefix.
            return _equipmentEffectID != EquipmentEffectID.CannonDamage && _equipmentEffectID != EquipmentEffectID.CannonReloadTime;
        }

        public string Description()
        {
            string result = string.Empty;

            if (IsFloatBonus())
            {
                // For a positive value in the float range, such as a TurnSpeed of 5 if that ID
                // lies there, the text becomes "+5 turn speed". With NeedSign false, a
                // CannonDamage of 10 gives "10 damage".
                result += NeedSign() ? (_effectValue > 0.0f ? $"+{_effectValue}" : $"-{_effectValue}") + " " : $"{_effectValue} ";
            }

            // Each suffix check is independent; an ID that matches none leaves only the numeric
            // prefix, or an empty string.
            if (_equipmentEffectID == EquipmentEffectID.MaxShipSpeed)
            {
                result += $"wind power in sails";
            }
            if (_equipmentEffectID == EquipmentEffectID.TurnSpeed)
            {
                result += "turn speed";
            }
            if (_equipmentEffectID == EquipmentEffectID.CannonDamage)
            {
                result += "damage";
            }
            if (_equipmentEffectID == EquipmentEffectID.CannonReloadTime)
            {
                result += "reload time";
            }
            if (_equipmentEffectID == EquipmentEffectID.CannonAccuracy)
            {
                result += " accuracy";
            }
            if (_equipmentEffectID == EquipmentEffectID.ENC_CanCrossObstacles)
            {
                result += "Can cross obstacles";
            }
            if (_equipmentEffectID == EquipmentEffectID.ENC_DamageReceivedLess)
            {
                result += $" damage income";
            }

            return result;
        }
    }
}
