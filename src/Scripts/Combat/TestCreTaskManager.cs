/*
 * Builds the crew-task group buttons and a shared context menu. Each group button gets the tasks
 * whose workplaces include its own, clicking a group fills the menu with one entry per task, and
 * choosing an entry closes the menu. Tooltip requests from the entries are forwarded to a single
 * tooltip.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TestCreTaskManager : MonoBehaviour
{
    [SerializeField] private TestCrewTaskGroupButton[] _buttons;
    [SerializeField] private RectTransform _contextMenuRootRef;
    [SerializeField] private RectTransform _contextMenuItemsRootRef;
    [SerializeField] private TestCrewTaskContextMenuButton _contextMenuButtonPrefab;

    [SerializeField] private List<TestCrewTaskParamsSO> _tasksData;
    [SerializeField] private TestCrewTaskParamsSO _idleTask;
    [SerializeField] private CrewTaskCustomTooltip _tooltipRef;

    private void Awake()
    {
        foreach (var button in _buttons)
        {
            // FindAll gives each button its own list, and a task listing several workplaces
            // appears under every matching button.
            var tasks = _tasksData.FindAll(t => t.Workplaces.Contains(button.Workplace));
            button.Init(tasks, _idleTask);
        }
        _contextMenuRootRef.gameObject.SetActive(false);
    }

    public void OnButtonClicked(int index)
    {
        var buttonRef = _buttons[index];
        _contextMenuRootRef.gameObject.SetActive(true);
        // Only Y is moved, so the menu lines up with the clicked button and keeps its X.
        _contextMenuRootRef.position =
            _contextMenuRootRef.position.SetY(buttonRef.transform.position.y);
        // Old entries are cleared so the menu shows only the clicked group's tasks.
        _contextMenuItemsRootRef.DestroyChildren();
        var tasks = buttonRef.Tasks;
        foreach (var task in tasks)
        {
            var button = Instantiate(_contextMenuButtonPrefab, _contextMenuItemsRootRef);
            button.Init(this, buttonRef, task);
        }
    }

    public void ToggleCustomTooltip(TestCrewTaskParamsSO task, bool mode)
    {
        _tooltipRef.Toggle(task, mode);
    }

    public void OnOptionSelected()
    {
        _contextMenuRootRef.gameObject.SetActive(false);
    }
}
