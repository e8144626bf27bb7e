/*
 * Click-catching backdrop: OnClick runs the hide callback given to Init, and Enable/Disable switch
 * its image, doing nothing if no image is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundForHiding : MonoBehaviour
{
    [SerializeField] private Image _backgroundForHiding;

    private Action _onClick;

    public void OnClick()
    {
        _onClick?.Invoke();
    }

    public void Init(Action hide)
    {
        _onClick = hide;
    }

    public void Enable()
    {
        if (_backgroundForHiding)
        {
            _backgroundForHiding.enabled = true;
        }
    }
    
    public void Disable()
    {
        if (_backgroundForHiding)
        {
            _backgroundForHiding.enabled = false;
        }
    }
}
