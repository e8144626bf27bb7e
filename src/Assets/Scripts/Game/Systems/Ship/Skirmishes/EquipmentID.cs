/*
 * Numbers equipment effects as 16-bit values grouped into bands. FLOATBONUS members run from 101
 * to 105, encounter bonuses from 1000 to 1006 and sailor bonuses from 2000 to 2004. EXISTBONUS
 * members run from 10001 to 10007.
 */
namespace Ship
{
    public enum EquipmentEffectID : ushort
    {
        None = 0,

        // GENERAL
        FLOATBONUS = 100,
        MaxShipSpeed = FLOATBONUS + 1,
        TurnSpeed = FLOATBONUS + 2,
        CannonDamage = FLOATBONUS + 3,
        CannonReloadTime = FLOATBONUS + 4,
        CannonAccuracy = FLOATBONUS + 5,
        
        // ENCOUNTERS
        ENC_FitnessBonus_ChopTrees = 1000,
        ENC_CombatBonus_MeleeCombat = 1001,
        ENC_CombatBonus_RangeCombat = 1002,
        ENC_MerchantDiscount = 1003,
        ENC_ReputationBonusDiplomacyActions = 1004,
        ENC_DamageReceivedLess = 1005,
        ENC_FitnessBonus_Fishing = 1006,

        // SAILORS
        FitnessBonus = 2000,
        PerceptionBonus = 2001,
        CombatBonus = 2002,
        CraftBonus = 2003,
        MarksmanshipBonus = 2004,


        // TOOLS
        EXISTBONUS = 10000,
        /// <summary>
        /// EXISTBONUS is 10000, so ENC_CanChopTrees is 10001 and ENC_CanFishing is 10007.
        /// </summary>
        ENC_CanChopTrees = EXISTBONUS + 1,
        OBSOLETEENC_CanMeleeCombat = EXISTBONUS + 2,
        ENC_CanMineOre = EXISTBONUS + 3,
        OBSOLETEENC_RangeCombat = EXISTBONUS + 4,
        ENC_CanCrossObstacles = EXISTBONUS + 5,
        ENC_CanDig = EXISTBONUS + 6,
        ENC_CanFishing = EXISTBONUS + 7,

        NEXTGROUPNAMEIT = 20000,


        /// <summary>
        /// COUNT is one past the NEXTGROUPNAMEIT marker, which makes it 20001. It is not a member
        /// count.
        /// </summary>
        COUNT = 20001

    }
}
