/*
 * Fills the end-of-game score screen. SetResult picks the header from the win flag and takes the
 * description from the selected scenario. SetScoreData spawns one row per mapped score item and
 * shows the sum of their scores as the total.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Game;
using Scenario;

public class GUIScore : ScreenGUI
{
    [SerializeField]
    private TextMeshProUGUI _score;
    [SerializeField]
    private TextMeshProUGUI _header;
    [SerializeField]
    private TextMeshProUGUI _descr;
    [SerializeField]
    private GUIScoreItem _guiScoreItemPrefab;
    [SerializeField]
    private RectTransform _guiScoreItemsRoot;

    /// <summary>
    /// Collects every spawned row; SetScoreData only appends to this list, so rows from earlier
    /// calls stay in place.
    /// </summary>
    private List<GUIScoreItem> _guiScoreItems = new List<GUIScoreItem>();
    public void SetResult(bool victory, GameOverReason gameOverReason = GameOverReason.Hull)
    {
        _header.text = victory ? "Victory!" : "Defeat";
        GameScenario selectedScenario = FindObjectOfType<GameSetupData>().GetSelectedScenario();
        // On victory the scenario's completion text is used and gameOverReason plays no part.
        _descr.text = victory ? selectedScenario.OnScenarioCompleteDescription : GetGameOverDescription(gameOverReason);
    }
    private string GetGameOverDescription(GameOverReason gameOverReason)
    {
        GameScenario selectedScenario = FindObjectOfType<GameSetupData>().GetSelectedScenario();
        if (gameOverReason == GameOverReason.Hull)
            return selectedScenario.OnScenarioDefeatDescription_ByHull;
        else if (gameOverReason == GameOverReason.Sailors)
            return selectedScenario.OnScenarioDefeatDescription_BySailors;
        // Any reason other than Hull or Sailors gives an empty description.
        return string.Empty;
    }
    public void SetScoreData(ScoreItemMapped[] scoreItems)
    {
        foreach (ScoreItemMapped scoreItem in scoreItems)
        {
            GUIScoreItem guiScoreItem = Instantiate(_guiScoreItemPrefab, _guiScoreItemsRoot);
            guiScoreItem.Init(scoreItem.ScoreItemData.DisplayLabel, scoreItem.ScoreValue, scoreItem.GetScore());
            _guiScoreItems.Add(guiScoreItem);
        }
        _score.text = CalculateTotalScore(scoreItems).ToString();
    }
    /// <summary>
    /// Sums the same GetScore values that the rows display. For example, rows scoring 10, -5 and 20
    /// give 25, and an empty array gives 0.
    /// </summary>
    private int CalculateTotalScore(ScoreItemMapped[] scoreItems)
    {
        int summ = 0;
        for(int i = 0; i < scoreItems.Length; i++)
        {
            ScoreItemMapped mappedData = scoreItems[i];
            summ += mappedData.GetScore();
        }
        return summ;
    }
    public void ToMainMenu()
    {
        MonoSingleton<GUIHub>.Me.ToMainMenu();
    }
}
