/*
 * Sets the captain's portrait, then follows the current first quest of the scene's QuestsHolder.
 * The panel hides when that quest becomes TTR_HoverOver and shows when it becomes
 * TTR_OpenCaptainUi. The subscription is bound to this component's lifetime.
 */
using TMPro;
using Quests;
using Scenario;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GUICaptainPanel : ScreenGUI
{
    [SerializeField] private Image _captainPortrait;

    public void Init(CaptainStorySO story)
    {
        _captainPortrait.sprite = story.Portrait;
        
        QuestsHolder questsHolder = FindObjectOfType<QuestsHolder>();
        questsHolder.CurrentFirstQuestScenario.Subscribe(OnCurrentFirstQuestScenarioChanged).AddTo(this);
    }

    private void OnCurrentFirstQuestScenarioChanged(QuestScenario questScenario)
    {
        // A null scenario leaves visibility as it is.
        if (questScenario == null) return;

        if (questScenario.QuestParamsScenario.QuestID == QuestScenarioID.TTR_HoverOver)
        {
            Hide();
        }
        
        if (questScenario.QuestParamsScenario.QuestID == QuestScenarioID.TTR_OpenCaptainUi)
        {
            Show();
        }
    }
}
