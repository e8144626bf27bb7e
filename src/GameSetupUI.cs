/*
 * Drives the new-game setup screen. Init builds scenario buttons from the setup data, then sets a
 * default scenario, flag, crew, map seed and captain details. Each button handler writes its
 * choice straight into the shared GameSetupData and redraws the matching widgets. A captain story
 * change reaches the screen two ways: the story text comes from a subscription to the story index,
 * and UpdateCaptainInfo rebuilds the skill and resource icons. StartGame copies the typed ship and
 * captain names into the data before it hides the screen and asks MainMenu to start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tasks;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameSetupUI : ScreenGUI
{
    [SerializeField] private TMP_InputField _mapSeedInput;
    [SerializeField] private TextMeshProUGUI _captainStoryName;
    [SerializeField] private TextMeshProUGUI _captainStoryDescription;
    [SerializeField] private TMP_InputField _shipNameInputField;
    [SerializeField] private TMP_InputField _captainNameInputField;
    [SerializeField] private TextMeshProUGUI _captainNamePlaceholderText;
    [SerializeField] private GameSetup.GUIScenarioEntry _guiScenarioEntryPrefab;
    [SerializeField] private RectTransform _guiScenarioRoot;
    [SerializeField] private TextMeshProUGUI _selectedScenarioDescr;
    [SerializeField] private GUIShipFlagEntry _currentFlag;

    /// <summary>
    /// Spawned scenario buttons, kept in the same order as GameSetupData.Scenarios, so a button's
    /// list index is the scenario index passed on in SelectScenario.
    /// </summary>
    private List<GameSetup.GUIScenarioEntry> _scenarioEntries = new List<GameSetup.GUIScenarioEntry>();
    private List<GameSetup.GUICrewPresetGroupType> _guiCrewPresetGroupTypes = new List<GameSetup.GUICrewPresetGroupType>();
    /// <summary>
    /// Holds both the per-unit item icons and the gold, food and materials icons; UpdateCaptainInfo
    /// destroys and rebuilds all of them on every call.
    /// </summary>
    private List<GameSetup.GUITooltipableIcon> _tooltipableIcons = new List<GameSetup.GUITooltipableIcon>();
    /// <summary>
    /// Index into the Resourcer flag array; it starts at 0, so the first flag shows until the
    /// player cycles.
    /// </summary>
    private int _currentFlagIndex;
    private int _currentCrewIndex;
    [SerializeField] private TextMeshProUGUI _crewName;
    [SerializeField] private GameSetup.GUICrewPresetGroupType _guiCrewPresetGroupTypePrefab;
    [SerializeField] private RectTransform _guiCrewPresetGroupTypesRoot;
    [SerializeField] private Sprite _landsmanSprite;
    [SerializeField] private Sprite _seamanSprite;
    [SerializeField] private Sprite _ableSeamanSprite;
    [SerializeField] private Sprite _goldSprite;
    [SerializeField] private Sprite _foodSprite;
    [SerializeField] private Sprite _materialsSprite;
    [SerializeField] private CaptainSkills.GUICaptainSkillEntry _guiCaptainSkillRef;
    [SerializeField] private TextMeshProUGUI _guiCaptainSkillName;
    [SerializeField] private RectTransform _items;
    [SerializeField] private GameSetup.GUITooltipableIcon _guiTooltipableIconPrefab;
    [SerializeField] private RectTransform _resourcesRoot;

    private Scenario.GameSetupData _gameSetupData;
    private MainMenu _mainMenu;
    private Data.Resourcer _resourcer;
    private CaptainSkills.CaptainSkillsData _captainSkillsData;
    [SerializeField] private Image _captainPortrait;

    /// <summary>
    /// Must run before any button handler, because it resolves the Resourcer and MainMenu from the
    /// scene and every other method uses them. It needs at least two scenarios, because ResetSetup
    /// selects the second entry.
    /// </summary>
    public void Init(Scenario.GameSetupData gameSetupData)
    {
        _gameSetupData = gameSetupData;
        _resourcer = FindObjectOfType<Data.Resourcer>();
        _captainSkillsData = _resourcer.CaptainSkillsData;
        _mainMenu = FindObjectOfType<MainMenu>();

        // AddTo(this) ties the subscription to this GameObject, so it is disposed when the object
        // is destroyed.
        _gameSetupData.CurrentCaptainStoryIndex.Subscribe(x => UpdateCaptainStory()).AddTo(this);
        foreach (Scenario.GameScenario gameScenario in _gameSetupData.Scenarios)
        {
            // The buttons must exist before ResetSetup below, which indexes into _scenarioEntries.
            GameSetup.GUIScenarioEntry scenarioEntry = Instantiate(_guiScenarioEntryPrefab, _guiScenarioRoot);
            scenarioEntry.Init(gameScenario, OnScenarioEntryClick);
            scenarioEntry.SetSelectionState(false);
            _scenarioEntries.Add(scenarioEntry);
        }

        // Shows flag 0 at this point; ResetSetup's UpdateFlagIndex then writes the same index into
        // the setup data.
        _currentFlag.SetFlagInfo(_resourcer.Flags.Flags[_currentFlagIndex]);
        // Pushes crew preset 0 into the data and draws its rows.
        UpdateCrewInfo();
        ResetSetup();
        RandomizeSeed();
        UpdateCaptainStory();
        UpdateCaptainInfo();
    }

    private void OnScenarioEntryClick(GameSetup.GUIScenarioEntry entry)
    {
        SelectScenario(entry);
    }

    private void SelectScenario(GameSetup.GUIScenarioEntry entry)
    {
        _scenarioEntries.ForEach(t => t.SetSelectionState(false));
        entry.SetSelectionState(true);
        // The button's position in the list becomes the scenario index, cast to ushort for
        // SelectScenario.
        _gameSetupData.SelectScenario((ushort)_scenarioEntries.IndexOf(entry));
        // A missing description shows as empty text.
        _selectedScenarioDescr.text = entry.GameScenario.ScenarioDescription ?? "";
    }

    public void StartGame()
    {
        // The names are read only here, not as the player types, so the data holds them from this
        // call on; empty fields are passed through as empty strings.
        _gameSetupData.SetNewName(_shipNameInputField.text);
        _gameSetupData.SetCaptainName(_captainNameInputField.text);
        Hide();
        _mainMenu.StartNewGame();
    }
    public void NextCaptainStory()
    {
        // Only the skill and resource icons are redrawn here; story name, portrait, description
        // and name placeholder update through the CurrentCaptainStoryIndex subscription made in
        // Init.
        _gameSetupData.NextStory();
        UpdateCaptainInfo();
    }
    public void PreviousCaptainStory()
    {
        _gameSetupData.PreviousStory();
        UpdateCaptainInfo();
    }

    private void UpdateCaptainInfo()
    {
        // Only the first starting skill of the story's preset is shown, and the preset needs at
        // least one.
        CaptainSkills.CaptainSkillParams captainSkill =
            _resourcer.CaptainSkillsData.GetCaptainSkill(_gameSetupData.CurrentCaptainStory.CaptainSkillsPreset.ReceivedSkillsOnStart[0]);
        _guiCaptainSkillRef.Init(captainSkill);
        _guiCaptainSkillName.text = captainSkill.Name;

        // Old icons are cleared first so that repeated story changes do not stack duplicates.
        _tooltipableIcons.ForEach(t => Destroy(t.gameObject));
        _tooltipableIcons.Clear();

        Dictionary<ShipResources.ResourceInCollection, int> foodItems = new Dictionary<ShipResources.ResourceInCollection, int>();
        int foodAmount = 0;
        Dictionary<ShipResources.ResourceInCollection, int> materialsItem = new Dictionary<ShipResources.ResourceInCollection, int>();
        int materialsAmount = 0;

        foreach (GameSetup.ResourceInSet resourceOnStart in _gameSetupData.CurrentCaptainStory.ShipPreset.ResourcesOnStart)
        {
            // Zero or negative amounts produce no icons and add nothing to the totals.
            if (resourceOnStart.Amount < 1)
                continue;
            
            // First throws if the resource collection has no entry for this ID.
            ShipResources.ResourceInCollection resourceInCollection =
                _resourcer.ResourcesCollection.Resources.First(x => x.InteractableObjectType == resourceOnStart.ResourceID);
            
            // Non-default items get one unlabelled icon per unit: an amount of 3 spawns three
            // icons.
            if (resourceInCollection.ResourceOptions.Tags.Contains(ShipResources.ResourceTags.Items) &&
                !resourceInCollection.ResourceOptions.IsDefault)
            {
                for (int i = 0; i < resourceOnStart.Amount; i++)
                {
                    SpawnTooltipableIcon(_items, resourceInCollection.ResourceOptions.Sprite, string.Empty,
                        resourceInCollection.ResourceOptions.Name, resourceInCollection.ResourceOptions.Description);
                }
            }
            
            // The checks below are independent, not else-if, so a resource tagged both Food and
            // Materials counts toward both totals.
            if (resourceOnStart.ResourceID == Interactables.InteractableObjectID.Gold)
            {
                SpawnTooltipableIcon(_resourcesRoot, _goldSprite, GetTextAmount(resourceOnStart.Amount),
                    resourceInCollection.ResourceOptions.Name, resourceInCollection.ResourceOptions.Description);
            }
            if (resourceInCollection.ResourceOptions.Tags.Contains(ShipResources.ResourceTags.Food))
            {
                // Add throws if the same resource appears twice in ResourcesOnStart.
                foodItems.Add(resourceInCollection, resourceOnStart.Amount);
                foodAmount += resourceOnStart.Amount;
            }
            if (resourceInCollection.ResourceOptions.Tags.Contains(ShipResources.ResourceTags.Materials))
            {
                materialsItem.Add(resourceInCollection, resourceOnStart.Amount);
                materialsAmount += resourceOnStart.Amount;
            }
        }

        // The tooltip body uses TextMeshPro rich text. For example, food amounts of 30 and 40 give
        // a bold "Total amount: 70" followed by one line per food, and the icon label "Fair".
        string foodInfo = $"<b>Total amount: {foodAmount}</b>\n";
        foreach (KeyValuePair<ShipResources.ResourceInCollection, int> foodItem in foodItems)
            foodInfo += $"{foodItem.Key.ResourceOptions.Name}: {foodItem.Value}\n";
        // The food and materials icons are spawned even with a total of 0, labelled "Some".
        SpawnTooltipableIcon(_resourcesRoot, _foodSprite, GetTextAmount(foodAmount),
            "Food", foodInfo);

        string materialsInfo = $"<b>Total amount: {materialsAmount}</b>\n";
        foreach (KeyValuePair<ShipResources.ResourceInCollection, int> materialsEntry in materialsItem)
            materialsInfo += $"{materialsEntry.Key.ResourceOptions.Name}: {materialsEntry.Value}\n";
        SpawnTooltipableIcon(_resourcesRoot, _materialsSprite, GetTextAmount(materialsAmount),
            "Materials", materialsInfo);
    }

    /// <summary>
    /// Turns an amount into a coarse label: up to 50 (zero and negatives included) is "Some", 51 to
    /// 150 is "Fair", and above 150 is "Plenty". For example, 150 gives "Fair" and 151 gives
    /// "Plenty".
    /// </summary>
    private string GetTextAmount(int v)
    {
        if (v <= 50)
            return "Some";
        if (v is > 50 and <= 150)
            return "Fair";
        return "Plenty";
    }

    private void SpawnTooltipableIcon(RectTransform root, Sprite sprite, string text, string tooltipHeader, string tooltipBody)
    {
        GameSetup.GUITooltipableIcon icon = Instantiate(_guiTooltipableIconPrefab, root);
        icon.Init(sprite, text, tooltipHeader, tooltipBody);
        _tooltipableIcons.Add(icon);
    }
    
    public void NextFlag()
    {
        // Wraps past the end: with 4 flags, index 3 goes to 0.
        _currentFlagIndex = (_currentFlagIndex + 1) % _resourcer.Flags.Flags.Length;
        _currentFlag.SetFlagInfo(_resourcer.Flags.Flags[_currentFlagIndex]);
        UpdateFlagIndex();
    }
    public void PreviousFlag()
    {
        // From 0 it wraps to the last flag; otherwise it steps back by one.
        _currentFlagIndex = (_currentFlagIndex == 0) ? _resourcer.Flags.Flags.Length-1 : (_currentFlagIndex - 1) % _resourcer.Flags.Flags.Length;
        _currentFlag.SetFlagInfo(_resourcer.Flags.Flags[_currentFlagIndex]);
        UpdateFlagIndex();
    }
    private void UpdateFlagIndex()
    {
        // The flag index is stored as a byte.
        _gameSetupData.SetFlagID((byte)_currentFlagIndex);
    }
    
    public void NextCrew()
    {
        // Same wrap-around as the flags, over the crew preset list.
        _currentCrewIndex = (_currentCrewIndex + 1) % _resourcer.PlayerCrewPresets.Count;
        UpdateCrewInfo();
    }
    public void PreviousCrew()
    {
        _currentCrewIndex =(_currentCrewIndex == 0) ? _resourcer.PlayerCrewPresets.Count-1 : (_currentCrewIndex - 1) % _resourcer.PlayerCrewPresets.Count;
        UpdateCrewInfo();
    }
    /// <summary>
    /// Writes the chosen preset into the setup data and rebuilds one row per sailor type present.
    /// For example, 3 landsmen and 2 able seamen give "Landsman x3" and "Able seaman x2", with no
    /// seaman row.
    /// </summary>
    private void UpdateCrewInfo()
    {
        GameSetup.CrewPreset crewPreset = _resourcer.PlayerCrewPresets[_currentCrewIndex];
        _gameSetupData.SetCrewPreset(crewPreset);
        _crewName.text = crewPreset.Name;
        
        _guiCrewPresetGroupTypes.ForEach(t=>Destroy(t.gameObject));
        _guiCrewPresetGroupTypes.Clear();

        int landsmans = crewPreset.Sailors.Count(t => t.SailorTypeID == GameSetup.SailorTypeID.Landsman);
        int seamans = crewPreset.Sailors.Count(t => t.SailorTypeID == GameSetup.SailorTypeID.Seaman);
        int ableSeamans = crewPreset.Sailors.Count(t => t.SailorTypeID == GameSetup.SailorTypeID.Able);
        if (landsmans > 0)
            SpawnCrewGroupType(_landsmanSprite, $"Landsman x{landsmans}");
        if (seamans > 0)
            SpawnCrewGroupType(_seamanSprite, $"Seaman x{seamans}");
        if (ableSeamans > 0)
            SpawnCrewGroupType(_ableSeamanSprite, $"Able seaman x{ableSeamans}");
    }
    private void SpawnCrewGroupType(Sprite sprite, string s)
    {
        GameSetup.GUICrewPresetGroupType guiCPGT = Instantiate(_guiCrewPresetGroupTypePrefab, _guiCrewPresetGroupTypesRoot);
        guiCPGT.Init(sprite, s);
        _guiCrewPresetGroupTypes.Add(guiCPGT);
    }

    private  void UpdateCaptainStory()
    {
        Scenario.CaptainStorySO store = _gameSetupData.CurrentCaptainStory;
        _captainStoryName.text = store.StoryName;
        _captainPortrait.sprite = store.Portrait;
        _captainStoryDescription.text = store.StoryDescription;
        _captainNamePlaceholderText.text = store.CaptainName;
    }
    private void ResetSetup()
    {
        // Selects the second scenario by default, which needs at least two entries, and then
        // writes the current flag index into the data.
        SelectScenario(_scenarioEntries[1]);
        UpdateFlagIndex();
    }

    public void RandomizeSeed()
    {
        // Random.Range with int arguments excludes its upper bound, so the seed runs from 0 to
        // int.MaxValue − 1; OnSeedChanged is called explicitly to store it.
        _mapSeedInput.text = $"{Random.Range(0, int.MaxValue)}";
        OnSeedChanged();
    }
    
    /// <summary>
    /// Text that is empty, non-numeric or outside the int range fails TryParse, and 0 is stored as
    /// the seed.
    /// </summary>
    public void OnSeedChanged()
    {
        int seedValue = 0;
        int.TryParse(_mapSeedInput.text, out seedValue);
        _gameSetupData.MapSeed = seedValue;
    }
}
