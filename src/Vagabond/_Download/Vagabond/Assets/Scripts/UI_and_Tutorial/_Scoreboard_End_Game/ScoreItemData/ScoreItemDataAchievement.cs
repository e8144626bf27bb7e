using UnityEngine;

/// <summary>
/// Depending on the value of the condition: CompletionPoint (default) or 0
/// </summary>
[CreateAssetMenu(menuName = "Score/Achievement")]
public class ScoreItemDataAchievement : ScoreItemData
{

    #region Fields
	
    /// <summary>
    /// GreaterOrEqualThan: If the condition value is greater or equal than the threshold,
    /// the item will return its CompletionPoints.
    /// LessOrEqualThan: If the condition value is less or equal than the threshold,
    /// the item will return its CompletionPoints.
    /// </summary>
    public enum OperationType
    {
        GreaterOrEqualThan = 0,
        LessOrEqualThan = 1,
    }
	
    public OperationType Operation;
    /// <summary>
    /// Right hand value of the conditional expression.
    /// </summary>
    public float ThresholdValue;
    /// <summary>
    /// The base score of this Item. The final score is calculated by using the Operation
    /// between the conditionValue and the ThresholdValue.
    /// </summary>
    public int CompletionPoints;
    #endregion Fields   
	
    #region Public methods
	
    /// <summary>
    /// Calculates the score based on an Minimum Threshold or Maximum Threshold.
    /// </summary>
    /// <param name="conditionValue">Based on which the score will be calculated.</param>
    /// <returns>Base score of the item if the threshold is satisfied.
    /// If not, 0 is returned.</returns>
    public override int CalculateScore(int conditionValue = 0)
    {
        // Any operation other than GreaterOrEqualThan falls through to the less-or-equal check.
        switch (Operation)
        {
        case OperationType.GreaterOrEqualThan:
            // An int is compared against a float threshold. With a threshold of 2.5, a value of 3
            // passes and 2 fails; equal always passes.
            if (conditionValue >= ThresholdValue)
            {
                return CompletionPoints;
            }
            else
            {
                return 0;
            }
        default:
            if (conditionValue <= ThresholdValue)
            {
                return CompletionPoints;
            }
            else
            {
                return 0;
            }
        }
    }
    #endregion Public methods
}
