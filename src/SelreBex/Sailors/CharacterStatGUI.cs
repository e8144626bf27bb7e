/*
 * Shows one stat as a label and a tooltip. Set stores the stat, and OnStatUpdated, called from
 * outside when the stat changes, rewrites both from the stat's current value and state.
 */
using Stats;
using TMPro;
using UnityEngine;

public class CharacterStatGUI : MonoBehaviour
{
    private Stat _stat;
    [SerializeField] private TextMeshProUGUI _statStateText;
    [SerializeField] private Tooltip _tooltipRef;

    public void Set(Stat stat)
    {
        _stat = stat;
    }

    public void OnStatUpdated()
    {
        _tooltipRef.TooltipData.Header = _stat.StatParams.StatName;

        // Loyalty is shown offset by 10: a value of 13 reads "+3 (Loyal)" and 10 reads "0
        // (Disloyal)". Other stats show their float value rounded up.
        int val = _stat.StatParams.StatID == StatID.Loyalty ? 
            Mathf.CeilToInt((float)_stat.ValueINT.Value) - 10 : 
            Mathf.CeilToInt(_stat.ValueFLOAT.Value);

        _tooltipRef.TooltipData.Body = $"{_stat.CurrentStatState.NamePublic} ({val})";

        switch (_stat.StatParams.StatID)
        {
            case StatID.Health:
            case StatID.Morale:
                _statStateText.text = $"{_stat.ValueINT.Value}/{(int)_stat.MaxValue} ({_stat.CurrentStatState.NamePublic})";
                break;
            case StatID.Loyalty:
                bool b = val > 0;
                _statStateText.text = $"{(b ? "+" : "")}{val} ({(b ? "Loyal" : "Disloyal")})";
                break;
            default:
                _statStateText.text = $"{_stat.CurrentStatState.NamePublic} ({_stat.ValueINT.Value})";
                break;
        }
    }
}
