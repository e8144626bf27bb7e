/*
 * Numbers tasks as 16-bit values in bands. Each band opens with an upper-case marker that the real
 * entries are offset from, so each category sits in a fixed range. Ship controls start at 1000,
 * personal tasks at 4000, cooking at 5001 and crafting at 5251. Fishing is at 6000, combat starts
 * at 8001 and other tasks at 10001.
 */
namespace Tasks
{
    /// <summary>
    /// The difference between TASKS and JOBS: Tasks can be performed without a workplace object/crafting and should contain sub tasks layout.
    /// </summary>
    public enum TaskID : ushort
{
        None = 0,
        /// <summary>
        /// SHIPCONTROLS is 999, so DropAnchor, one above it, lands on 1000. Every ship-control
        /// entry can then be written as DropAnchor plus an offset.
        /// </summary>
        SHIPCONTROLS = None + 999,
        DropAnchor = SHIPCONTROLS + 1,
            // TREAT IT AS RELEASE TO RELEASE PARAMS OF 1ST GROUP
            RaiseAnchor = DropAnchor + 1,
            MopTheDeck = DropAnchor + 2,
            SteerWheel = DropAnchor + 3,

            // SAILS
            Set_Main_LowerSail_Off = DropAnchor + 4,
            Set_Main_LowerSail_On = DropAnchor + 5,
            Set_Main_TopSail_Off = DropAnchor + 6,
            Set_Main_TopSail_On = DropAnchor + 7,
            Set_Fore_LowerSail_Off = DropAnchor + 8,
            Set_Fore_LowerSail_On = DropAnchor + 9,
            Set_Fore_TopSail_Off = DropAnchor + 10,
            Set_Fore_TopSail_On = DropAnchor + 11,
            Set_Mizzen_Sail_Off = DropAnchor + 12,
            Set_Mizzen_Sail_On = DropAnchor + 13,
        RepairHull = DropAnchor + 14,
        Singing = DropAnchor +15,
        VACANT1 = DropAnchor + 16,
        Set_Sprit_Sail_Off = DropAnchor + 17,
        Set_Sprit_Sail_On = DropAnchor + 18,

        /// <summary>
        /// Repair entries take 1019 to 1024 and paddle entries take 1025 to 1030. Both follow the
        /// same sail order: main lower, main top, fore lower, fore top, mizzen, sprit.
        /// </summary>
        Repair_Main_LowerSail = DropAnchor + 19,
        Repair_Main_TopSail = DropAnchor + 20,
        Repair_Fore_LowerSail = DropAnchor + 21,
        Repair_Fore_TopSail = DropAnchor + 22,
        Repair_Mizzen_Sail = DropAnchor + 23,
        Repair_Sprit_Sail = DropAnchor + 24,

        Paddle_Main_LowerSail = DropAnchor + 25,
        Paddle_Main_TopSail = DropAnchor + 26,
        Paddle_Fore_LowerSail = DropAnchor + 27,
        Paddle_Fore_TopSail = DropAnchor + 28,
        Paddle_Mizzen_Sail = DropAnchor + 29,
        Paddle_Sprit_Sail = DropAnchor + 30,

    /// <summary>
    /// PERSONAL is 3999, so SleepHammockBottom is 4000 and IdleFloorCombatSafeZone is 4010.
    /// </summary>
    PERSONAL = 3999,
        SleepHammockBottom = PERSONAL + 1,
        Eat = PERSONAL + 2,
        Drink = PERSONAL + 3,
        IdleFloorWall = PERSONAL + 4,
        KillYourself = PERSONAL + 5,
        IdleBoard = PERSONAL + 6,
        IdleWall = PERSONAL + 7,
        IdleStand = PERSONAL + 8,
        IdleSitTable = PERSONAL + 9,
        SleepHammockTop = PERSONAL + 10,
        IdleFloorCombatSafeZone = PERSONAL + 11,

    PRODUCTION = 4999,

        /// <summary>
        /// COOK is itself 5000, one above PRODUCTION, and the cook entries offset from it, running
        /// from 5001 to 5007.
        /// </summary>
        COOK = PRODUCTION + 1,
            CookFishSoup = COOK + 1,
            CookMeatSoup = COOK + 2,
            CookSaltedFish = COOK + 3,
            CookSaltedMeat = COOK + 4,
            CookDriedFish = COOK + 5,
            CookDriedMeat = COOK + 6,
            CookBiscuit = COOK + 7,

        /// <summary>
        /// CRAFT is a literal 5250 rather than an offset, which gives CraftAxe 5251 and
        /// CraftSplittingAxe 5265.
        /// </summary>
        CRAFT = 5250,
            CraftAxe = CRAFT + 1,
            CraftCannonball = CRAFT + 2,
            CraftChainshot = CRAFT + 3,
            CraftArmor = CRAFT + 4,
            CraftMusket = CRAFT + 5,
            CraftAxeHandle = CRAFT + 6,
            CraftBruce = CRAFT + 7,
            CraftMusketHandle = CRAFT + 8,
            CraftGrapeshot = CRAFT + 9,
            CraftPickaxe = CRAFT + 10,
            CraftSpear = CRAFT + 11,
            CraftHarpoon = CRAFT + 12,
            CraftSword = CRAFT + 13,
            CraftFlintlock = CRAFT + 14,
            CraftSplittingAxe = CRAFT + 15,

        MININGRESOURCES = 5999,

        /// <summary>
        /// MININGRESOURCES is 5999, so Fishing lands on 6000.
        /// </summary>
        Fishing = MININGRESOURCES + 1,

        COMBAT = 8000,
        /// <summary>
        /// COMBAT is 8000, so the cannon entries run from 8001 to 8005.
        /// </summary>
        CannonReady = COMBAT + 1,
        CannonReloading = COMBAT + 2,
        CannonShoot = COMBAT + 3,
        CannonRepair = COMBAT + 4,
        CannonTraining = COMBAT + 5,

        OTHER = 10000,
        VACANT5 = OTHER + 1,
        WorkplaceStandBy = OTHER + 2,
        VACANT6 = OTHER + 3,
        VACANT7 = OTHER + 4,
        VACANT8 = OTHER + 5,

        /// <summary>
        /// Count is OTHER + 6, which is 10006, one above VACANT8. It is a boundary value, not the
        /// number of members.
        /// </summary>
        Count = OTHER + 6,

    }
}
