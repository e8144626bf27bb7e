/*
 * Popup that builds a death message from a sailor's coloured name and last damage source, then
 * shows itself.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SailorsDeathPopup : ScreenGUI
{
    [SerializeField] private TextMeshProUGUI _deathTextUI;

    private string _deathText;

    private void ShowDeathPopup(Sailor sailor)
    {
        _deathText = "<color=#0051ff>" + sailor.Name + "</color> ";
        
        switch (sailor.LastDamagedFrom)
        {
            // Manual kills return before the text is set, so no popup appears for them.
            case SailorDamagedFrom.ManualKill: return;
            case SailorDamagedFrom.TaskFail: _deathText += "died from failing his task, what a pity."; break;
            case SailorDamagedFrom.Falling: _deathText += "died from falling from the mast."; break;
            case SailorDamagedFrom.Hunger: _deathText += "died from hunger."; break;
            default: _deathText += "died."; break;
        }
        
        _deathTextUI.text = _deathText;
        
        Show();
        // Forces a canvas layout pass so the new text is laid out at once.
        Canvas.ForceUpdateCanvases();
    }
}
