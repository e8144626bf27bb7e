namespace EldaTro
{
    /// <summary>
    /// OnePoint is 0 and is the default.
    /// </summary>
    public enum GridConnectionType
    {
        OnePoint, // should make it 1 route if there are obstructions
        TwoPoints, // should try to make 2 shortest routes and leave it if there are obstructions somewhere
    }

    /// <summary>
    /// Most priority identifiers should use +1 and if that 1+ it's numbered. 
    /// </summary>
    public enum GridID : ushort
    {
        /// <summary>
        /// Backed by ushort. Ranges: decks 1..16, stairs 200..208, masts 300..315, fort 500..501.
        /// DECKS (1) is a marker, not a deck.
        /// </summary>
        None = 0,

        // - XZ axes

        // decks
        DECKS = 1,
        /// <summary>
        /// Inner decks take 2..7, main and quarter decks 8..10, stern decks 11..16.
        /// </summary>
        InnerDeck_0 = 2,
        InnerDeck_1 = 3,
        InnerDeck_2 = 4,
        InnerDeck_3 = 5,
        InnerDeck_4 = 6,
        InnerDeck_5 = 7,
        MainDeck = 8,
        QuarterDeck_Back = 9,
        QuarterDeck_Front = 10,
        SternDeck_0 = 11,
        SternDeck_1 = 12,
        SternDeck_2 = 13,
        SternDeck_3 = 14,
        SternDeck_4 = 15,
        SternDeck_5 = 16,

        // stairs
        Stair_MainDeck_QuarterDeck_Front_Left = 200,
        /// <summary>
        /// Stairs start at 200, leaving 17..199 free for more decks.
        /// </summary>
        Stair_MainDeck_QuarterDeck_Front_Right = 201,
        Stair_MainDeck_QuarterDeck_Back_Left = 202,
        Stair_MainDeck_QuarterDeck_Back_Right = 203,
        Stair_Navigation_MiddleDeck = 204,
        Stair_MiddleDeck_LowerDeck_First = 205,
        Stair_LowerDeck_CargoHold_First = 206,
        Stair_LowerDeck_CargoHold_Second = 207,
        Stair_SternDeck_BackDeck = 208,

        // - YZ axes

        // crows nests
        CrowsNestFore = 300,
        /// <summary>
        /// The YZ group starts at 300. Shrouds run Left then Right, from 306 to 315.
        /// </summary>
        CrowsNestMain = 301,
        Crossbar_Fore_Low = 302,
        Crossbar_Fore_Top = 303,
        Crossbar_Main_Low = 304,
        Crossbar_Main_Top = 305,
        Shroud_Fore_Low_Left = 306,
        Shroud_Fore_Low_Right = 307,
        Shroud_Fore_Top_Left = 308,
        Shroud_Fore_Top_Right = 309,
        Shroud_Main_Low_Left = 310,
        Shroud_Main_Low_Right = 311,
        Shroud_Main_Top_Left = 312,
        Shroud_Main_Top_Right = 313,
        Shroud_Mizzen_Left = 314,
        Shroud_Mizzen_Right = 315,

        // useful for lever interaction, idle spawning
        FORT = 500,
        /// <summary>
        /// FORT (500) marks the range, and Roof is 501.
        /// </summary>
        Roof = 501,
    }
}
