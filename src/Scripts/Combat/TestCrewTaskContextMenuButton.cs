/*
 * One context-menu entry for a task: Init links it to the manager and to the group button it came
 * from, hovering forwards tooltip requests, and a click assigns the task to that group button and
 * closes the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestCrewTaskContextMenuButton : MonoBehaviour
{
    [SerializeField] private Image _imageRef;
    
    private TestCrewTaskGroupButton _buttonRef;
    private TestCrewTaskParamsSO _task;
    private TestCreTaskManager _managerRef;
    
    public void Init(TestCreTaskManager manager, TestCrewTaskGroupButton button, TestCrewTaskParamsSO task)
    {
        _managerRef = manager;
        _buttonRef = button;
        _task = task;
        _imageRef.sprite = _task.SpriteRef;
    }

    public void ToggleCustomTooltip(bool mode)
    {
        _managerRef.ToggleCustomTooltip(_task, mode);
    }

    public void OnClick()
    {
        _buttonRef.SetTask(_task);
        // The menu is closed through the manager found among this entry's parents, not through
        // _managerRef.
        GetComponentInParent<TestCreTaskManager>().OnOptionSelected();
    }
}
