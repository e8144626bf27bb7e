/*
 * Save slot screen. Init fills one entry per save slot and listens to the selected entry, whose
 * changes drive the load and delete buttons. Clicking an entry highlights it and makes its index
 * the save core's current slot. Load/Play then opens scenario setup for an empty slot or asks the
 * main menu to continue the save, and Delete clears the save and turns the row empty.
 */
using System.Collections.Generic;
using Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using SaveSystem;
using Cysharp.Threading.Tasks;
using Data;
using Game;
using AlvaNex;
using Scenario;
using TMPro;
using UnityEngine.SceneManagement;

public class SavesSlotsUI : ScreenGUI
{
    [SerializeField] private List<SaveSlotEntryUI> _savesSlots;
    [SerializeField] private Button _loadButton;
    [SerializeField] private TextMeshProUGUI _loadButtonText;
    [SerializeField] private Button _deleteButton;

    public ReactiveProperty<SaveSlotEntryUI> SelectedSaveSlotEntryUI { get; private set; } = new ReactiveProperty<SaveSlotEntryUI>();

    private SaveSystemCore _saveSystemCore;
    private MainMenu _mainMenu;
    
    public void Init(SaveSystemCore saveSystemCore, MainMenu mainMenu, GameSetupData gameSetupData, Resourcer resourcer)
    {
        _saveSystemCore = saveSystemCore;
        _mainMenu = mainMenu;
        
        _savesSlots.ForEach(t => t.SetSelectionState(false));

        // Entry i shows save slot i, so a list index and its save file ID match. The list must
        // hold at least SavesSlotsCount entries.
        for (int i = 0; i < SaveSystemCore.SavesSlotsCount; i++)
        {
            _savesSlots[i].Init(_saveSystemCore.GetSaveFileInfo(i), OnSaveSlotEntrySelected, gameSetupData, resourcer);
        }
        
        // UniRx pushes the current value on subscribe, so the buttons start in the no-selection
        // state. AddTo ends the subscription along with this object.
        SelectedSaveSlotEntryUI
            .Subscribe(OnSelectedEntryChanged)
            .AddTo(this);
    }

    private void OnSaveSlotEntrySelected(SaveSlotEntryUI saveSlotEntryUI)
    {
        _savesSlots.ForEach(t => t.SetSelectionState(false));
        
        saveSlotEntryUI.SetSelectionState(true);
        
        SelectedSaveSlotEntryUI.Value = saveSlotEntryUI;
        
        // The entry's list index serves as the save file ID, as set up in Init.
        _saveSystemCore.SetCurrentSaveFileID(_savesSlots.IndexOf(SelectedSaveSlotEntryUI.Value));
    }

    private void OnSelectedEntryChanged(SaveSlotEntryUI entry)
    {
        // Unity's object-to-bool check treats a null entry as false. Load appears for an empty or
        // valid slot, while a non-empty invalid slot gets no load button.
        _loadButton.gameObject.SetActive(entry && entry.IsValid || entry && entry.IsEmpty);
        _loadButtonText.text = entry == null || entry.IsEmpty ? "Play" : "Load";
        
        _deleteButton.gameObject.SetActive(entry && !entry.IsEmpty);
        _deleteButton.interactable = entry && !entry.IsEmpty;
    }

    public void LoadPlayClick()
    {
        _saveSystemCore.SetCurrentSaveFileID(_savesSlots.IndexOf(SelectedSaveSlotEntryUI.Value));
        
        if (SelectedSaveSlotEntryUI.Value.IsEmpty)
        {
            _mainMenu.ShowScenarios();
        }
        else
        {
            _mainMenu.Continue();
        }
    }

    public void DeleteSaveClick()
    {
        _saveSystemCore.ClearCurrentSave();

        SelectedSaveSlotEntryUI.Value.Clear();
        
        _deleteButton.gameObject.SetActive(false);
        _deleteButton.interactable = false;
        _loadButtonText.text = SelectedSaveSlotEntryUI.Value == null || SelectedSaveSlotEntryUI.Value.IsEmpty ? "Play" : "Load";
        
        // Called directly because the property still holds the same entry and would not notify
        // again.
        OnSelectedEntryChanged(SelectedSaveSlotEntryUI.Value);
    }
}
