/*
 * Icon button for one specialization that forwards click, mouse-over and mouse-exit to callbacks
 * given to Init; the click passes the ID, and mouse-over passes the whole params.
 */
using System;
using Stats;
using UnityEngine;
using UnityEngine.UI;

public class GUISpecializationEntry : MonoBehaviour
{
    public SpecializationParams SpecializationParams { get; private set; }

    [SerializeField] private Image _icon;

    private Action<SailorSpecializationID> _onClick;
    private Action<SpecializationParams> _onMouseOver;
    private Action _onMouseExit;

    /// <summary>
    /// Init must run before any other call, since every method reads SpecializationParams or a
    /// stored callback without null checks.
    /// </summary>
    public void Init(SpecializationParams specializationParams, Action<SailorSpecializationID> onClick,
        Action<SpecializationParams> onMouseOver, Action onMouseExit)
    {
        SpecializationParams = specializationParams;
        _onClick = onClick;
        _onMouseOver = onMouseOver;
        _onMouseExit = onMouseExit;
        UpdateState(false);
    }

    public void Apply()
    {
        UpdateState(true);
    }

    /// <summary>
    /// Always sets the icon from the params; isAchieved does not change the look.
    /// </summary>
    public void UpdateState(bool isAchieved)
    {
        _icon.sprite = SpecializationParams.Icon;
    }

    public void OnClick()
    {
        _onClick.Invoke(SpecializationParams.SpecializationID);
    }

    public void OnMouseHi()
    {
        _onMouseOver.Invoke(SpecializationParams);
    }

    public void OnMouseByeBye()
    {
        _onMouseExit.Invoke();
    }
}
