using UnityEngine;

/// <summary>
/// Depending on the value of the condition, the curve gets evaluated.
/// </summary>
[CreateAssetMenu(menuName = "Score/Function")]
public class ScoreItemDataFunction : ScoreItemData
{
	public AnimationCurve ValueCurve;
	
    #region Public methods
    
    /// <summary>
    /// Calculates the score by evaluating an curve.
    /// </summary>
    /// <param name="conditionValue">Based on which the score will be calculated.</param>
    /// <returns>Result of the queried value.</returns>
    public override int CalculateScore(int conditionValue = 0)
    {
        // Rounds toward negative infinity: a curve value of 7.9 gives 7, and -0.5 gives -1.
        return Mathf.FloorToInt(ValueCurve.Evaluate(conditionValue));
    }
	
    #endregion Public methods
}
