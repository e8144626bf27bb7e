/*
 * One save slot row. Init fills it from a slot's save info, or shows the empty layout when there
 * is none, and stores the click callback that OnClick passes this row to. The owning list reads
 * IsEmpty and IsValid to choose which buttons to offer, and calls SetSelectionState and Clear on
 * the row.
 */
using System;
using SaveSystem;
using Cysharp.Threading.Tasks;
using AlvaNex;
using Scenario;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveSlotEntryUI : MonoBehaviour
{
    [SerializeField] private CanvasGroup _busyCG;
    [SerializeField] private CanvasGroup _emptyCG;
    [SerializeField] private TextMeshProUGUI _scenarioName;
    [SerializeField] private Image _flagBack;
    [SerializeField] private Image _flagIcon;
    [SerializeField] private TextMeshProUGUI _captainDayLevelBackgroundText;
    [SerializeField] private TextMeshProUGUI _regionDayText;
    [SerializeField] private TextMeshProUGUI _date;
    [SerializeField] private GameObject _notValidSave;
    [SerializeField] private Image _frame;
    
    private Action<SaveSlotEntryUI> _onClick;
    [SerializeField] private Color _selectedColor;

    public bool IsEmpty { get; private set; }
    public bool IsValid { get; private set; }

    public void Init(SaveFileInfo saveFileInfo, Action<SaveSlotEntryUI> onClick, GameSetupData gameSetupData, Data.Resourcer resourcer)
    {
        // Stored before the null check, so empty slots can still be clicked and selected.
        _onClick = onClick;
        
        if (saveFileInfo == null)
        {
            _emptyCG.SetVisibility(true);
            _busyCG.SetVisibility(false);
            IsEmpty = true;
            return;
        }

        // ScenarioID and FlagID are used directly as list indices, so they must fall within the
        // scenario and flag lists.
        _scenarioName.text = gameSetupData.Scenarios[(int) saveFileInfo.ScenarioID].Name;
        
        _flagIcon.sprite = resourcer.Flags.Flags[(int) saveFileInfo.FlagID].Sprite;
        Debug.Log($"Loaded flag: {saveFileInfo.FlagID}");
        _flagIcon.color = resourcer.Flags.Flags[(int) saveFileInfo.FlagID].SpriteColor;
        _flagBack.color = resourcer.Flags.Flags[(int) saveFileInfo.FlagID].BackgroundColor;
        
        _date.text = $"{saveFileInfo.Date}";
        
        _captainDayLevelBackgroundText.text = 
            $@"{saveFileInfo.CaptainName}, {saveFileInfo.CaptainStoryName} (Level {saveFileInfo.CaptainLevel + 1})";
        
        _regionDayText.text = $"{saveFileInfo.CurrentRegion}, {saveFileInfo.DayCount}";
        
        // The invalid-save marker appears when the save info reports the save as not valid.
        _notValidSave.SetActive(!saveFileInfo.IsValid);
        
        IsEmpty = false;
        IsValid = saveFileInfo.IsValid;
        _emptyCG.SetVisibility(false);
        _busyCG.SetVisibility(true);
    }

    public void OnClick()
    {
        _onClick.Invoke(this);
    }

    public void SetSelectionState(bool v)
    {
        // Selected rows use the serialized colour; other rows revert to white.
        _frame.color = v ? _selectedColor : Color.white;
    }

    public void Clear()
    {
        // Only switches the row to its empty layout; the texts filled by Init stay underneath.
        IsEmpty = true;
        _emptyCG.SetVisibility(true);
        _busyCG.SetVisibility(false);
    }
}
