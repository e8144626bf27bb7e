/*
 * A bouncing tutorial marker tied to one QuestScenarioID. Activate records the rect's size and
 * position, starts an endless yoyo move upward by _positionY and shows the canvas group.
 * Deactivate kills the tweens and hides the group. Awake deactivates the pointer, so it stays
 * hidden until its step is activated.
 */
using DG.Tweening;
using Quests;
using Sirenix.Utilities;
using UnityEngine;

namespace UITutorial
{
    public class GUITutorialPointer : MonoBehaviour
    {
        [SerializeField] private float _tweenTime = 1;
        [SerializeField] private float _widthTo = 37.5f;
        [SerializeField] private float _heightTo = 65f;
        [SerializeField] private float _positionY = 30f;
        [SerializeField] private QuestScenarioID _tutorialStep;
        [SerializeField] private RectTransform _rect;
        [SerializeField] private CanvasGroup _canvasGroup;

        float _defaultWidth, _defaultHeight, _defaultPosY;
        Tweener _tweenerX, _tweenerY, _tweenerPos;

        public QuestScenarioID TutorialStep => _tutorialStep;

        private void Awake()
        {
            Deactivate();
        }

        public void Activate()
        {
            _defaultWidth = _rect.sizeDelta.x;
            _defaultHeight = _rect.sizeDelta.y;
            _defaultPosY = _rect.localPosition.y;

            // The target is relative to wherever the rect sits when Activate runs.
            Vector3 to = _rect.localPosition + new Vector3(0, _positionY, 0);

            _tweenerPos = _rect.DOLocalMove(to, _tweenTime).SetLoops(-1, LoopType.Yoyo);

            _canvasGroup.SetVisibility(true);
        }

        public void Deactivate()
        {
            _tweenerPos.Kill();
            _tweenerY.Kill();

            _rect.sizeDelta.Set(_defaultWidth, _defaultHeight);
            _canvasGroup.SetVisibility(false);
        }
    }
}
