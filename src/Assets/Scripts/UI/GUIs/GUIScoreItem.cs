/*
 * Shows one score row as a label and a score number. Init is the path used at runtime, while Set
 * renders the row from a serialized ScoreItemData and a debug counter.
 */
using UnityEngine;
using TMPro;

public class GUIScoreItem : MonoBehaviour
{
    [SerializeField]
    private ScoreItemData _data;
    [SerializeField]
    private TextMeshProUGUI _labelText;
    [SerializeField]
    private TextMeshProUGUI _scoreText;
    [SerializeField]
    private int _debugCounterValue;

    public void Init(string scoreName, int scoreValue = 0, int actualScore = 0)
    {
        string scoreDataLabel = string.Empty;
        scoreDataLabel += scoreName;
        // A nonzero counter is appended in brackets, so "Label" with 3 becomes "Label (3)"; a
        // counter of zero adds nothing.
        scoreDataLabel += scoreValue == 0 ? "" : $" ({scoreValue})";

        _labelText.text = scoreDataLabel;
        _scoreText.text = actualScore.ToString();
    }

    [ContextMenu("Set")]
    public void Set(int v)
    {
        if (_data == null)
            return;
        _labelText.text = _data.DisplayLabel;
        // Only function-based score data shows the counter next to its label.
        if (_data is ScoreItemDataFunction)
        {
            _labelText.text += $" ({_debugCounterValue})";
        }
        _scoreText.text = _data.CalculateScore(_debugCounterValue).ToString();
    }
}
