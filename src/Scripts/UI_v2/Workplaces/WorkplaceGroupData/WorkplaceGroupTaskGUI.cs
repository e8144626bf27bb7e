/*
 * Represents one task button in a workplace group's task list: it shows the task icon and reports
 * hover and clicks through callbacks given to Init. Init must run before any hover or click event,
 * since those call the stored callbacks directly. Clicks do nothing until
 * SetAvailabilityState(true) enables them. Reported hover is direct pointer hover combined with
 * the list's static hovered task index.
 */
using System;
using Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Workplaces
{
    public class WorkplaceGroupTaskGUI : MonoBehaviour
    {
        [SerializeField]
        private Image _taskIcon;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        private bool _wasHoveredAtThisFrame;
        private Action<WorkplaceGroupTaskGUI, bool> _onClick;
        private Action<int, bool> _onTaskHoverStateChanged;

        /// <summary>
        /// This starts false, so OnClick ignores clicks until SetAvailabilityState turns it on.
        /// </summary>
        private bool _interactable;

        public CanvasGroup CanvasG => _canvasGroup;

        public WorkplaceGroupTaskParams GroupTaskParams { get; private set; }
        public int TaskIndex { get; private set; }

        public void Init(int taskIndex, WorkplaceGroupTaskParams groupTaskParams, Action<WorkplaceGroupTaskGUI, bool> onClick, Action<int, bool> onTaskHoverStateChanged)
        {
            TaskIndex = taskIndex;
            GroupTaskParams = groupTaskParams;
            _onClick = onClick;
            _onTaskHoverStateChanged = onTaskHoverStateChanged;
            _taskIcon.sprite = GroupTaskParams.TaskIconSprite;
        }

        void OnTaskAvailable(bool v)
        {
            _canvasGroup.SetVisibility(v);
        }

        #region External Hover Events
        public void OnHover()
        {
            OnHoverStateChange(true);
        }

        public void UnHover()
        {
            OnHoverStateChange(false);
        }

        void OnHoverStateChange(bool v)
        {
            // Only the pointer part of the hover is stored. The list part is re-read each time
            // CheckHoverState runs.
            _wasHoveredAtThisFrame = v;
            CheckHoverState();
        }

        /// <summary>
        /// This is public so the list can re-evaluate every button after it changes
        /// CurrentHoveredTaskIndex.
        /// </summary>
        public void CheckHoverState()
        {
            // Reports true when the pointer is on this button or the list's hovered task index
            // equals this TaskIndex.
            _onTaskHoverStateChanged(TaskIndex, _wasHoveredAtThisFrame || WorkplaceGroupTasksListGUI.CurrentHoveredTaskIndex == TaskIndex);
        }
        #endregion

        #region External Button Events
        public void OnClick()
        {
            if (!_interactable)
                return;

            // The second callback argument is always false from this path.
            _onClick(this, false);
        }
        #endregion

        public void SetAvailabilityState(bool v)
        {
            _interactable = v;
        }
    }
}
