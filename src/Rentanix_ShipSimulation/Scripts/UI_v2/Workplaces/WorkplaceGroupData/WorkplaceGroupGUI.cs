/*
 * Drives one workplace group's on-screen widget: it shows the current task icon, the progress fill
 * and the repeat count, and forwards left clicks, right clicks and hover changes to callbacks
 * tagged with the group index. Init must run before any event handler, because it stores that
 * index, the callbacks and the CameraControl found in the scene. Init also subscribes to every
 * worker slot for as long as this component exists. Hover is the pointer state combined with the
 * tasks list's static hovered group index, and it is shown by scaling the root.
 */
using CameraControl;
using DG.Tweening;
using System;
using Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Workplaces
{
    public class WorkplaceGroupGUI : MonoBehaviour
    {
        [SerializeField]
        private WorkplaceGroupType _workplaceGroupType;
        [SerializeField]
        private CameraControl.CameraPointID _cameraPointID;
        [SerializeField]
        private RectTransform _root;
        [SerializeField]
        private RectTransform _defaultTaskRoot;
        [SerializeField]
        private Image _taskIcon;
        [SerializeField]
        private Sprite _overrideIdleSprite;
        [SerializeField]
        private Image _taskProgressBar;
        [SerializeField]
        private TMPro.TextMeshProUGUI _taskRepeatTimesText;
        [SerializeField]
        private UnityEngine.UI.Image _repeatTimesBack;

        private Action<int, bool> _onHoverStateChanged;
        private Action<int> _onClickLeft;
        private Action<int> _onClickRight;

        private int _groupIndex;
        private int _maxWorkers;

        private ReactiveProperty<TaskWorker>[] _workersProperties;

        private CameraControl.CameraControl _cameraControl;

        public WorkplaceGroupType WorkplaceGroupType => _workplaceGroupType;
        public RectTransform DefaultTaskRoot => _defaultTaskRoot;
        public Sprite OverrideIdleSprite => _overrideIdleSprite;
        public bool WasHoveredAtThisFrame { get; private set; }
        public bool HoveredSomehow { get; private set; }

        /// <summary>
        /// The slot array length becomes _maxWorkers. The three callbacks are stored without
        /// checks, and the handlers guard them with ?.Invoke.
        /// </summary>
        public void Init(int groupIndex, ReactiveProperty<TaskWorker>[] workersProperties, Action<int, bool> onHoverStateChanged, Action<int> onClickLeft, Action<int> onClickRight)
        {
            _groupIndex = groupIndex;
            _workersProperties = workersProperties;
            _maxWorkers = _workersProperties.Length;

            foreach (var workersProperty in _workersProperties)
            {
                // AddTo(this) ties each subscription to this component's GameObject, so UniRx
                // disposes it when the object is destroyed.
                workersProperty.Subscribe(OnWorkerChanged).AddTo(this);
            }

            _onHoverStateChanged = onHoverStateChanged;
            _onClickLeft = onClickLeft;
            _onClickRight = onClickRight;

            // The scene is searched once here. OnSwitchCameraClick relies on the stored result.
            _cameraControl = FindObjectOfType<CameraControl.CameraControl>();
        }

        void OnWorkerChanged(TaskWorker worker)
        {
            int workersAmount = 0;

            for (int j = 0; j < _workersProperties.Length; j++)
            {
                if (_workersProperties[j].Value)
                {
                    workersAmount++;
                }
            }
        }

        public void SetCurrentTaskSprite(Sprite sprite)
        {
            _taskIcon.sprite = sprite;
        }

        public void SetProgress(float v)
        {
            _taskProgressBar.fillAmount = v;
        }

        public void SetCurrentTaskRepeatTime(int v)
        {
            // The repeat badge appears only for counts above zero. For example, 3 shows the badge
            // with "3", while 0 or a negative count hides it and clears the text.
            _repeatTimesBack.gameObject.SetActive(v > 0);
            _taskRepeatTimesText.text = v < 1 ? "" : v.ToString();
        }

        #region External Button Events

        public void OnClickLeft()
        {
            _onClickLeft?.Invoke(_groupIndex);
        }

        public void OnClickRight()
        {
            _onClickRight?.Invoke(_groupIndex);
        }

        public void OnSwitchCameraClick()
        {
            // SwitchCameraPoint returns false when it cannot switch to the group's own point. In
            // that case the camera goes to its default point instead.
            if (!_cameraControl.SwitchCameraPoint(_cameraPointID))
            {
                _cameraControl.SwitchCameraPoint(_cameraControl.DefaultPointID);
            }
        }

        #endregion

        #region External Hover Events
        public void OnHover()
        {
            // WasHoveredAtThisFrame records only direct pointer hover. The list-driven hover is
            // combined with it in OnHoverStateChange.
            WasHoveredAtThisFrame = true;
            OnHoverStateChange();
        }

        public void UnHover()
        {
            WasHoveredAtThisFrame = false;
            OnHoverStateChange();
        }

        public void OnHoverStateChange()
        {
            // The group counts as hovered when the pointer is over it or when the tasks list
            // reports this group index as hovered. This keeps the highlight the same from either
            // side.
            HoveredSomehow = WasHoveredAtThisFrame || WorkplaceGroupTasksListGUI.CurrentHoveredGroupIndex == _groupIndex;
            CheckHoverState();
            _onHoverStateChanged?.Invoke(_groupIndex, HoveredSomehow);
        }

        /// <summary>
        /// Uses the cached HoveredSomehow and does not re-read the list's index. Callers that
        /// change that index should go through OnHoverStateChange to refresh it.
        /// </summary>
        public void CheckHoverState()
        {
            // Tweens the root to 110% scale over 0.2 seconds while hovered and back to 1
            // otherwise.
            _root.DOScale(HoveredSomehow ? Vector3.one * 1.1f : Vector3.one, 0.2f);
        }
        #endregion
    }
}
