/*
 * Shows a workplace's current crew task as an icon with a fill indicator and a tooltip. A task
 * with a positive Duration fills from 0 to 1 over that time, then repeats if it is perpetual or
 * falls back to the idle task. Any other task pulses the fill colour without end. Only one tween
 * is kept, and each new task kills the previous one.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TestCrewTaskGroupButton : MonoBehaviour
{
    [SerializeField] private Image _taskIconRef;
    [SerializeField] private Image _fillIconRef;
    [SerializeField] private TextMeshProUGUI _crewCountText;

    public enum Type
    {
        ShipControl,
        Guns,
        Repairs,
        Blacksmith,
        Stewards,
        Cook
    }

    public Type Workplace;

    private TestCrewTaskParamsSO _currentTask;
    private TestCrewTaskParamsSO _idleTask;
    public List<TestCrewTaskParamsSO> Tasks;
    
    private Tweener _tweener;

    [SerializeField] private Tooltip _tooltip;
    public void Init(List<TestCrewTaskParamsSO> tasks, TestCrewTaskParamsSO idleTask)
    {
        _idleTask = idleTask;
        // A new list is built so later changes to the passed list don't alter this button's tasks.
        Tasks = new List<TestCrewTaskParamsSO>();
        foreach (var task in tasks)
        {
            Tasks.Add(task);
        }

        SetTask(_idleTask);
    }


    public void SetTask(TestCrewTaskParamsSO task, bool firstTime = true)
    {
        _currentTask = task;
        _taskIconRef.sprite = _currentTask.SpriteRef;
        _tooltip.TooltipData.Header = _currentTask.TooltipHeader;
        _tooltip.TooltipData.Body = _currentTask.TooltipBody;

        _tweener?.Kill();

        if (_currentTask.Duration > 0)
        {
            _fillIconRef.fillAmount = 0f;
            _fillIconRef.color = Color.yellow;
            // DOTween durations are in seconds, so a Duration of 4 fills over 4 seconds.
            _tweener = _fillIconRef.DOFillAmount(1, _currentTask.Duration);
            _tweener.onComplete = () =>
            {
                // Reads _currentTask when the tween completes, not when it started.
                SetTask(_currentTask.IsPerpetual ? _currentTask : _idleTask);
            };
        }
        else
        {
            _fillIconRef.fillAmount = 1f;
            // -1 loops with Yoyo swings the colour to grey and back each second without end.
            _tweener = _fillIconRef.DOColor(Color.grey, 1).SetLoops(-1,LoopType.Yoyo);
        }
    }

    public void CancelTask()
    {
        // Only the task and icon change; the running tween and the tooltip text stay as they are,
        // and a timed tween's completion then reads the idle task.
        _currentTask = _idleTask;
        _taskIconRef.sprite = _idleTask.SpriteRef;
    }
}
