/*
 * A label showing the name of the current first scenario quest. It follows the quest holder's
 * reactive property, so it updates whenever that property changes. It also advances the hover
 * tutorial step when the pointer hovers while that quest is current. Init must be called before
 * anything is shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quests
{
    public class GUICurrentQuest : MonoBehaviour
    {
        #region Publics
        public void Init(QuestsHolder questsHolder)
        {
            _questsHolder = questsHolder;

            // A UniRx ReactiveProperty sends its current value on subscribe, so the label fills at
            // once. AddTo disposes the subscription when this component's GameObject is destroyed.
            _questsHolder.CurrentFirstQuestScenario.Subscribe(UpdateCurrentFirstQuestScenario).AddTo(this);
        }

        public void OnHover()
        {
            if (_currentQuest != null)
            {
                QuestScenario questScenario = _currentQuest as QuestScenario;

                // Only the hover tutorial quest reacts; other quests, or none, make hovering do
                // nothing.
                if (questScenario != null && questScenario.QuestParamsScenario.QuestID == QuestScenarioID.TTR_HoverOver)
                {
                    QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_HoverOver);
                    // Turning off raycasts on the background image stops it from catching pointer
                    // events after the step is advanced.
                    _back.raycastTarget = false;
                }
            }
        }
        #endregion

        #region Privates
        [SerializeField]
        private TextMeshProUGUI _questName;
        [SerializeField]
        private Image _back;
        [SerializeField]
        private Tooltip _tooltip;
        private QuestsHolder _questsHolder;
        private Quest _currentQuest;

        private void UpdateCurrentFirstQuestScenario(QuestScenario questScenario)
        {
            // Null values and repeats of the same quest leave the label unchanged.
            if (questScenario != null && questScenario != _currentQuest)
            {
                _currentQuest = questScenario;

                _questName.text = questScenario.QuestParams.Name;
            }
        }

        /// <summary>
        /// Recurses into children before the node itself, so parent layouts measure sizes already
        /// rebuilt below them. An object whose own active flag is off is skipped together with its
        /// whole subtree.
        /// </summary>
        private void RefreshContentFitter(RectTransform fitterTransform)
        {
            if (fitterTransform == null || !fitterTransform.gameObject.activeSelf)
            {
                return;
            }

            foreach (RectTransform child in fitterTransform)
            {
                RefreshContentFitter(child);
            }

            LayoutGroup layoutGroup = fitterTransform.GetComponent<LayoutGroup>();
            ContentSizeFitter contentSizeFitter = fitterTransform.GetComponent<ContentSizeFitter>();

            if (layoutGroup != null)
            {
                layoutGroup.SetLayoutHorizontal();
                layoutGroup.SetLayoutVertical();
            }

            if (contentSizeFitter != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(fitterTransform);
            }
        }
        #endregion
    }
}
