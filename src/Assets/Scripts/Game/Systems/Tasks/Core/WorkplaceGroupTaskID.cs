/*
 * Numbers workplace group tasks as 16-bit values in blocks by area: ship control 1 to 5, guns 7 to
 * 9, ship maintenance 11 to 15, cooking 17 to 21 and blacksmith crafting 23 to 34. VACANT entries
 * at 6, 10, 16 and 22 sit between the blocks.
 */
namespace Tasks
{
    public enum WorkplaceGroupTaskID : ushort
    {
        None = 0,

        ShipControl_AllSailsOn = 1,
        ShipControl_SpritMizzenSailsOn = 2,
        ShipControl_AllSailsOff = 3,
        ShipControl_SpeedBoost = 4,
        ShipControl_RepairSails = 5,
        VACANT1 = 6,

        Guns_ReloadingAndReady = 7,
        Guns_Repair = 8,
        Guns_Training = 9,
        VACANT2 = 10,

        ShipMaintanance_RaiseAnchor = 11,
        ShipMaintanance_DropAnchor = 12,
        ShipMaintanance_RepairHull = 13,
        ShipMaintanance_MopTheDeck = 14,
        ShipMaintanance_Singing = 15,
        VACANT3 = 16,

        Cook_Biscuit = 17,
        Cook_SaltedFish = 18,
        Cook_SaltedMeat = 19,
        Cook_SoupFish = 20,
        Cook_SoupMeat = 21,
        VACANT4 = 22,

        BS_CraftArmor = 23,
        BS_CraftAxe = 24,
        BS_CraftMatchlock = 25,
        BS_CraftChainshot = 26,
        BS_CraftRoundShot = 27,
        BS_CraftGrapeshot = 28,
        BS_Craft_Spear = 29,
        BS_Craft_Pickaxe = 30,
        BS_Craft_Harpoon = 31,
        BS_Craft_Sword = 32,
        BS_Craft_Flintlock = 33,
        BS_Craft_SplittingAxe = 34,

        /// <summary>
        /// Count is 35, one past BS_Craft_SplittingAxe.
        /// </summary>
        Count
    }
}
