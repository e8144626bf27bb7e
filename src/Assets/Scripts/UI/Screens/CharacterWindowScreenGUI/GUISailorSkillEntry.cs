/*
 * Shows one skill slot. Init stores the skill params and click callback, fills the tooltip and
 * starts in the unachieved look. Apply or UpdateState switch the frame, icon and background
 * between achieved and unachieved. Clicks reach the callback with the skill's ID only after
 * SetAvailability(true).
 */
using System;
using Stats;
using UnityEngine;
using UnityEngine.UI;

public class GUISailorSkillEntry : MonoBehaviour
{
    public SkillParams SkillParams { get; private set; }
    [SerializeField] private Image _frame;
    [SerializeField] private Image _frameAchieved;
    [SerializeField] private Image _icon;
    [SerializeField] private Tooltip _tooltip;
    [SerializeField] private Image _backgroundRef;
    [SerializeField] private Sprite _inactiveBG;
    [SerializeField] private Sprite _activeBG;

    /// <summary>
    /// Starts false, so clicks are ignored until SetAvailability enables them.
    /// </summary>
    private bool _isAvailable;
    private Action<SkillID> _onClick;

    public void Init(SkillParams skillParams, Action<SkillID> onClick)
    {
        SkillParams = skillParams;
        _onClick = onClick;
        _tooltip.TooltipData.Header = skillParams.Name;
        _tooltip.TooltipData.Body = skillParams.TooltipBody;
        _tooltip.TooltipData.LyricalText = skillParams.TooltipLyrical;
        UpdateState(false);
    }

    public void SetAvailability(bool v)
    {
        _isAvailable = v;
    }

    public void Apply()
    {
        UpdateState(true);
    }

    /// <summary>
    /// Needs Init first, since the icons come from SkillParams.
    /// </summary>
    public void UpdateState(bool isAchieved)
    {
        _frame.enabled = !isAchieved;
        _frameAchieved.enabled = isAchieved;
        _icon.sprite = isAchieved ? SkillParams.IconAchieved : SkillParams.Icon;
        _backgroundRef.sprite = isAchieved ? _activeBG : _inactiveBG;
    }

    public void OnClick()
    {
        if (!_isAvailable) return;
        _onClick.Invoke(SkillParams.SkillID);
    }
}
