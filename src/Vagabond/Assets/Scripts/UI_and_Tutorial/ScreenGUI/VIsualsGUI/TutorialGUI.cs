/*
 * Tutorial screen that raises a static event with true after showing and false after hiding; the
 * empty starting handler means Invoke needs no null check.
 */
using System;
using TMPro;
using UnityEngine;

public class TutorialGUI : ScreenGUI
{
    public static event Action<bool> OnTutorialToggled = a => { };

    public override void Show()
    {
        base.Show();

        OnTutorialToggled.Invoke(true);
    }


    public override void Hide()
    {
        base.Hide();

        OnTutorialToggled.Invoke(false);
    }
}
