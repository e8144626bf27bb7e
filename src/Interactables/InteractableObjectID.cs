/*
 * Kinds of interactable object, grouped in numbered blocks, with tools, ammunition and goods,
 * materials, food and assignable items in separate ranges.
 */
namespace Interactables
{
    public enum InteractableObjectID
    {
        /// <summary>
        /// None and Undefined share the value 0, so they compare equal, and a name lookup for 0 may
        /// return either.
        /// </summary>
        None = 0,
        Undefined = 0,

        TakeFoodPoint = 1,

        SailorAsInteractable = 1000,
        CaptainJournalExp = 1001,

        Axe = 2000,
        RoundShot = 2001,
        ChainShot = 2002,
        GrapeShot = 2003,
        Gold = 2004,
        Medicine = 2005,
        Rum = 2006,

        VACANT2 = 3000,

        IronIngot = 4000,
        Plank = 4001,
        Sailcloth = 4002,

        MeatSoup = 4500,
        FishSoup = 4501,
        Biscuit = 4502,
        Meat = 4503,
        Fish = 4504,
        SaltedFish = 4505,
        Fruit = 4506,
        Water = 4507,

        ASSIGNABLEITEMS = 5000,
        CottonSails = 5001,
        GameDecorationFlag0 = 5002,
        GameStatItemStorage0 = 5003,
        GameStatItemCannon0 = 5004,
    }
}
