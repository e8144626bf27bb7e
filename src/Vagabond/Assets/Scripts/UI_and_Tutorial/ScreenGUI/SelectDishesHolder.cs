/*
 * Screen whose Awake turns off the base class warning flag before the shared ScreenGUI setup runs.
 */
using UnityEngine;

public class SelectDishesHolder : ScreenGUI
{
    [SerializeField] private GameObject _visuals;
    protected override void Awake()
    {
        _showWarning = false;
        base.Awake();
    }
}
