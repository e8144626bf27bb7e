using UnityEngine;

/// <summary>
/// Defines a single entry in the Score Board. These scriptable objects are mapped to ScoreItem
/// MonoBehaviors and contain all of the data that gets displayed by a ScoreItem.
/// </summary>
public abstract class ScoreItemData: ScriptableObject
{
    public string DisplayLabel;
    public string DescriptionText;
    public ItemType Type;
    #region Types
	
    /// <summary>
    /// Which score events will this item count towards?
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Unity stores enums in assets as their int values, so renumbering changes what existing
        /// assets mean.
        /// </summary>
        Victory = 0,
        ObjectivesCollected = 1,
        ExploredTiles = 2,
        DaysPassed = 3,
        CrewSize = 4,
        Gold = 5,
        BattlesWon = 6,
        
        /// <summary>
        /// Values from 100 up form a separate range that starts after the ACHIEVEMENTS marker.
        /// </summary>
        ACHIEVEMENTS = 100,
        MinHullValue = 101,
        SailorsDiedFromFatigue = 102,
        ItemsBoughtFromTrader = 103,
        StormsPassed = 104,
        ShoalHitsNumber = 105,
    }
    #endregion Types

    #region Public methods
	
    /// <summary>
    /// Calculates the score of the current item based on a condition value;
    /// Values might vary depending on the implementation of each item.
    /// </summary>
    /// <param name="conditionValue">Optional parameter conveying additional information relevant for calculating
    /// the score of the item. This can be the number of total resources gathered, etc.
    /// Use with caution: the handling of conditionValue should be clearly documented for each implementation
    /// of this class;</param>
    /// <returns></returns>
    public abstract int CalculateScore(int conditionValue = 0);
    
    #endregion Public methods
}
