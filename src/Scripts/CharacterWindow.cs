/*
 * Shows one sailor's details and lets the player spend resources and skill points on that sailor.
 * Init must run first: it subscribes to resource amounts and builds the skill and specialization
 * entries. OpenSailorInfo picks a sailor, and OpenCurrentSailorInfo fills every widget and
 * subscribes to that sailor's stats, attributes, level and experience. Those per-sailor
 * subscriptions live in _disposables and are dropped when another sailor is shown, when the window
 * hides or when the component is disabled. Two scenario quest steps are advanced, one on opening
 * and one on closing, until each reports completion.
 */
using System;
using System.Collections.Generic;
using Quests;
using Sailors;
using ShipResources;
using Skills;
using Stats;
using Tasks;
using Traits;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CharacterWindow : ScreenGUI
{
    [SerializeField] private TextMeshProUGUI _sailorName;

    [SerializeField] private Image _backgroundIcon;
    [SerializeField] private TextMeshProUGUI _backgroundName;
    [SerializeField] private Tooltip _backgroundTooltip;

    [SerializeField] private TextMeshProUGUI _occupation;
    [SerializeField] private Image _occupationIcon;
    [SerializeField] private Sprite _deadSprite;
    [SerializeField] private Sprite _reserveOccupationSprite;

    [SerializeField] private CharacterStatGUI _health;
    [SerializeField] private CharacterStatGUI _morale;
    [SerializeField] private CharacterStatGUI _loyalty;

    [SerializeField] private Image _sailorPortrait;

    [SerializeField] private TraitGUIItem _traitIconPrefab;
    [SerializeField] private Transform _traitIconsRoot;

    [SerializeField] private CanvasGroup _dismissCanvasGroup;

    [SerializeField] private Button _giftButtonCoin;
    [SerializeField] private Tooltip _boostLoyaltyTooltip;
    [SerializeField] private Button _giftButtonHerb;
    [SerializeField] private Tooltip _boostHealthTooltip;
    [SerializeField] private Button _giftButtonRum;
    [SerializeField] private Tooltip _boostMoraleTooltip;

    [SerializeField] private TextMeshProUGUI _skillDeckhand;
    [SerializeField] private TextMeshProUGUI _skillFighter;
    [SerializeField] private TextMeshProUGUI _skillRangeFighter;
    [SerializeField] private TextMeshProUGUI _skillPerception;
    [SerializeField] private Tooltip _fitnessTooltip;
    [SerializeField] private Tooltip _combatTooltip;
    [SerializeField] private Tooltip _marksmanshipTooltip;
    [SerializeField] private Tooltip _perceptionTooltip;

    [SerializeField] private TextMeshProUGUI _level;
    [SerializeField] private TextMeshProUGUI _skillPointsAvailable;
    [SerializeField] private Image _expBar;

    [SerializeField] private GUISailorSkillEntry _skillEntryPrefab;
    /// <summary>
    /// One root per skill level. Init picks the root by the integer value of
    /// SkillParams.SkillLevel, so every level used by the skill data must be a valid index here.
    /// </summary>
    [SerializeField] private RectTransform[] _skillsLevelsRoots;
    /// <summary>
    /// Filled in Init from the CanvasGroup on each level root, in the same order as
    /// _skillsLevelsRoots; UpdateSkillsAvailability dims rows through it.
    /// </summary>
    private CanvasGroup[] _skillsLevelsCG;

    [SerializeField] private Sprite _emptySpecSprite;
    [SerializeField] private Sprite _closeSpecSprite;
    [SerializeField] private Image _currentSpecIcon;
    [SerializeField] private GUISpecializationEntry _specializationEntryPrefab;
    [SerializeField] private RectTransform _specializationsRoot;

    [SerializeField] private CanvasGroup _expCG;
    [SerializeField] private CanvasGroup _specializationsCG;

    private WorkersRegistry _workersRegistry;
    private ShipResourcesHolder _shipResourcesHolder;

    private SailorSkillsData _sailorSkillsData;
    private SailorSpecializationsData _specializationsData;

    /// <summary>
    /// Null while the window is closed; UpdateGiftButtonsAvailability relies on that to ignore
    /// resource changes.
    /// </summary>
    private Sailor _currentSailor;
    /// <summary>
    /// Position of the shown sailor's worker in WorkersRegistry.AllWorkers, used when stepping to
    /// the previous or next sailor.
    /// </summary>
    private int _currentSailorIndex;

    private List<GUISailorSkillEntry> _skillEntries = new List<GUISailorSkillEntry>();
    private List<GUISpecializationEntry> _specializationEntries = new List<GUISpecializationEntry>();
    /// <summary>
    /// Holds only the subscriptions for the shown sailor; the subscriptions made in Init are bound
    /// to the component instead.
    /// </summary>
    private List<IDisposable> _disposables = new List<IDisposable>();

    /// <summary>
    /// Once a quest step call returns true, the flag stays set and that step is not iterated again
    /// from this window.
    /// </summary>
    private bool _goalCompleted_OpenSailorWindow;
    private bool _goalCompleted_CloseSailorWindow;

    [SerializeField] private CharacterWindowSpecializationTooltip _specTooltip;

    public void Init(WorkersRegistry workersRegistry, ShipResourcesHolder shipResourcesHolder, SailorSkillsData sailorSkillsData, SailorSpecializationsData specializationsData)
    {
        _workersRegistry = workersRegistry;
        _shipResourcesHolder = shipResourcesHolder;

        _sailorSkillsData = sailorSkillsData;
        _specializationsData = specializationsData;

        // These subscriptions outlive any one sailor; the handler returns early while no sailor is
        // shown.
        _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Rum]
            .Subscribe(x => { UpdateGiftButtonsAvailability(); }).AddTo(this);

        _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Medicine]
            .Subscribe(x => { UpdateGiftButtonsAvailability(); }).AddTo(this);

        _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Gold]
            .Subscribe(x => { UpdateGiftButtonsAvailability(); }).AddTo(this);

        // Built before any entry exists, so UpdateSkillsAvailability can address each level row by
        // index.
        _skillsLevelsCG = new CanvasGroup[_skillsLevelsRoots.Length];

        for (int i = 0; i < _skillsLevelsRoots.Length; i++)
        {
            RectTransform levelRoot = _skillsLevelsRoots[i];
            _skillsLevelsCG[i] = levelRoot.GetComponent<CanvasGroup>();

            // Removes whatever children a level root already has before the prefab instances are
            // added.
            _skillsLevelsRoots[i].DestroyChildren();
        }

        // Each skill entry is parented to the row for its level and reports clicks to
        // OnSkillClick.
        foreach (SkillParams skillParams in sailorSkillsData.Skills)
        {
            GUISailorSkillEntry skillEntry = Instantiate(_skillEntryPrefab,
                _skillsLevelsRoots[(int)skillParams.SkillLevel]);
            skillEntry.Init(skillParams, OnSkillClick);
            _skillEntries.Add(skillEntry);
        }

        foreach (SpecializationParams specializationsParam in _specializationsData.Specializations)
        {
            // The None specialization gets no entry, so it can't be picked from the panel.
            if (specializationsParam.SpecializationID == SailorSpecializationID.None) continue;

            GUISpecializationEntry specEntry = Instantiate(_specializationEntryPrefab, _specializationsRoot);
            specEntry.Init(specializationsParam, OnSpecClick, _specTooltip.SetAndShow, _specTooltip.Hide);
            _specializationEntries.Add(specEntry);
        }
    }

    private void OnSkillClick(SkillID skillID)
    {
        // A click does nothing when the sailor has no points left or already owns the skill.
        // Otherwise one point is spent, the entry is marked as applied, the rows are re-evaluated
        // and the attributes are recalculated.
        if (_currentSailor.SailorStats.SkillPointsAvailable.Value == 0 ||
            _currentSailor.SailorStats.SkillsAchieved.Contains(skillID))
        {
            return;
        }

        _currentSailor.SailorStats.SkillPointsAvailable.Value--;
        _currentSailor.SailorStats.ApplySkill(skillID);
        _skillEntries.Find(t => t.SkillParams.SkillID == skillID).Apply();

        UpdateSkillsAvailability();

        _currentSailor.SailorAttributes.Recalculate();
    }

    private void OnSpecClick(SailorSpecializationID specializationID)
    {
        // The specialization is applied before the panel closes, so HideSpecPanel reads the new
        // value when it sets the icon.
        _currentSailor.SailorStats.ApplySpecializationID(specializationID);
        _currentSailor.SailorAttributes.Recalculate();

        HideSpecPanel();
    }

    public void ToggleSpecializationPanel()
    {
        SpecializationParams specializationParams = _currentSailor.SailorStats.SailorSpecializationParams.Value;

        // Once a real specialization is chosen, the panel no longer toggles. A null value or None
        // still allows choosing.
        if (specializationParams != null && specializationParams.SpecializationID != SailorSpecializationID.None)
        {
            return;
        }

        if (_specializationsCG.IsVisible())
        {
            HideSpecPanel();
        }
        else
        {
            ShowSpecPanel();
        }
    }

    private void ShowSpecPanel()
    {
        // The specialization list takes the place of the experience area, and the icon switches to
        // the close sprite while the list is open.
        _expCG.SetVisibility(false);
        _specializationsCG.SetVisibility(true);
        _currentSpecIcon.sprite = _closeSpecSprite;
    }

    private void HideSpecPanel()
    {
        _expCG.SetVisibility(true);
        _specializationsCG.SetVisibility(false);
        // With no specialization the empty sprite is shown; otherwise the specialization's own
        // icon is shown.
        _currentSpecIcon.sprite = _currentSailor.SailorStats.SailorSpecializationParams.Value == null
            ? _emptySpecSprite
            : _currentSailor.SailorStats.SailorSpecializationParams.Value.Icon;
    }

    public void OpenSailorInfo(Sailor sailor)
    {
        if (!_goalCompleted_OpenSailorWindow)
        {
            _goalCompleted_OpenSailorWindow = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_ClickOnSailor);
        }

        _currentSailor = sailor;

        // If the sailor's worker isn't in AllWorkers, the index falls back to 0 for later
        // stepping, but the sailor passed in is still the one shown.
        _currentSailorIndex = _workersRegistry.AllWorkers.IndexOf(_currentSailor.TaskWorker);
        if (_currentSailorIndex < 0) _currentSailorIndex = 0;

        OpenCurrentSailorInfo();
    }

    private void OpenCurrentSailorInfo()
    {
        // Drops the previous sailor's subscriptions first; otherwise their handlers would keep
        // writing into the shared widgets.
        Dispose();

        _sailorName.text = _currentSailor.Name;
        // Resets the window to the experience view whenever a sailor is shown.
        HideSpecPanel();
        _currentSpecIcon.sprite = _currentSailor.SailorStats.SailorSpecializationParams.Value == null
            ? _emptySpecSprite
            : _currentSailor.SailorStats.SailorSpecializationParams.Value.Icon;

        _backgroundName.text = _currentSailor.BackgroundParams.DisplayName;
        _backgroundIcon.sprite = _currentSailor.BackgroundParams.Icon;
        _backgroundTooltip.TooltipData.Header = _currentSailor.BackgroundParams.TooltipHeader;
        _backgroundTooltip.TooltipData.Body = _currentSailor.BackgroundParams.GetBackgroundDataString();
        // TooltipLyrical is used as a format string, with the sailor's name as argument {0}.
        _backgroundTooltip.TooltipData.LyricalText =
            string.Format(_currentSailor.BackgroundParams.TooltipLyrical, _currentSailor.Name);

        // A sailor with health at or below zero is shown as dead. A living sailor shows the
        // workplace's icon and name, or the reserve sprite when no workplace is assigned.
        if (_currentSailor.SailorStats.Health.ValueFLOAT.Value > 0)
        {
            if (_currentSailor.TaskWorker.CurrentWorkplace.Value)
            {
                _occupationIcon.sprite = _currentSailor.TaskWorker.CurrentWorkplace.Value.WorkplaceParams.Icon;
                _occupation.text = _currentSailor.TaskWorker.CurrentWorkplace.Value.WorkplaceParams.NameForSingleSailor;
            }
            else
            {
                _occupationIcon.sprite = _reserveOccupationSprite;
                _occupation.text = "Reserve";
            }
        }
        else
        {
            _occupationIcon.sprite = _deadSprite;
            _occupation.text = "Dead";
        }

        _sailorPortrait.sprite = _currentSailor.Portrait;

        // Set only stores the stat; the texts are written by OnStatUpdated from the subscriptions
        // below.
        _health.Set(_currentSailor.SailorStats.Health);
        _morale.Set(_currentSailor.SailorStats.Morale);
        _loyalty.Set(_currentSailor.SailorStats.Loyalty);

        // If these sources emit their current value on subscribe, as UniRx reactive properties do,
        // each subscription also fills its widget at once.
        _currentSailor.SailorStats.Health.ValueFLOAT.Subscribe(x => { _health.OnStatUpdated(); })
            .AddTo(_disposables);
        _currentSailor.SailorStats.Morale.ValueFLOAT.Subscribe(x => { _morale.OnStatUpdated(); })
            .AddTo(_disposables);
        _currentSailor.SailorStats.Loyalty.ValueFLOAT.Subscribe(x => { _loyalty.OnStatUpdated(); })
            .AddTo(_disposables);

        // Gift buttons depend on how full each stat is, so they are re-evaluated whenever a
        // normalized value changes.
        _currentSailor.SailorStats.Health.ValueNormalized.Subscribe(x => { UpdateGiftButtonsAvailability(); })
            .AddTo(_disposables);
        _currentSailor.SailorStats.Morale.ValueNormalized.Subscribe(x => { UpdateGiftButtonsAvailability(); })
            .AddTo(_disposables);
        _currentSailor.SailorStats.Loyalty.ValueNormalized.Subscribe(x => { UpdateGiftButtonsAvailability(); })
            .AddTo(_disposables);

        _currentSailor.SailorStats.CurrentLevel.Subscribe(OnLevelUp).AddTo(_disposables);
        _currentSailor.SailorStats.SkillPointsAvailable.Subscribe(OnSKillPointsChanged).AddTo(_disposables);
        _currentSailor.SailorStats.CurrentExp.Subscribe(ExpChanged).AddTo(_disposables);

        // In UpdateAttributeValue, Fitness maps to SailorAttributeID.Deckhand and Combat maps to
        // Fighter. Each change rewrites both the number and its breakdown tooltip.
        _currentSailor.SailorAttributes.Fitness.Subscribe(x => 
        {   UpdateAttributeValue(SailorAttributeID.Deckhand, _fitnessTooltip); 
        
        }).AddTo(_disposables);
        
        _currentSailor.SailorAttributes.Combat.Subscribe(x => 
        {     UpdateAttributeValue(SailorAttributeID.Fighter, _combatTooltip);          
        
        }).AddTo(_disposables);

        _currentSailor.SailorAttributes.Marksmanship.Subscribe(x => 
        {  UpdateAttributeValue(SailorAttributeID.Marksmanship, _marksmanshipTooltip); 

        }).AddTo(_disposables);

        _currentSailor.SailorAttributes.Perception.Subscribe(x => 
        {      UpdateAttributeValue(SailorAttributeID.Perception, _perceptionTooltip);         
        
        }).AddTo(_disposables);

        // Closes a dismiss popup that was left open for a previous sailor.
        _dismissCanvasGroup.SetVisibility(false);

        ShowTraits(_currentSailor);
        UpdateSkillsAvailability();

        // The specialization tooltip is prepared for this sailor but stays hidden until it is
        // hovered.
        _specTooltip.Set(_currentSailor.SailorAttributes,_currentSailor.SailorStats.SailorSpecializationParams.Value);
        _specTooltip.Hide();

        Show();
    }

    private void UpdateSkillsAvailability()
    {
        for (int i = 0; i < _skillsLevelsCG.Length; i++)
        {
            CanvasGroup cg = _skillsLevelsCG[i];
            // Row i is available once i skills are owned. With no skills only level 0 is
            // available, and with one skill levels 0 and 1 are. Locked rows are dimmed to alpha
            // 0.9.
            bool available = i <= _currentSailor.SailorStats.SkillsAchieved.Count;
            
            cg.alpha = available ? 1 : 0.9f;

            foreach (GUISailorSkillEntry skillEntry in _skillEntries)
            {
                // Every entry's owned state is refreshed on each pass, while only the entries of
                // row i receive that row's availability.
                skillEntry.UpdateState(_currentSailor.SailorStats.SkillsAchieved.Contains(skillEntry.SkillParams.SkillID));
                if (skillEntry.SkillParams.SkillLevel == (SkillLevel)i)
                {
                    skillEntry.SetAvailability(available);
                }
            }
        }
    }

    private void OnLevelUp(ushort v)
    {
        // CurrentLevel is zero-based, so v = 0 shows "Level 1"; " (max)" is appended at the top
        // level.
        _level.text = $"Level {v + 1}{(_currentSailor.SailorStats.IsMaxLevelReached ? " (max)" : "")}";
    }

    private void OnSKillPointsChanged(ushort v)
    {
        _skillPointsAvailable.text = $"Available skill points: {v}";
    }

    private void ExpChanged(float v)
    {
        // The argument isn't used. The fill is current experience over NextExpBar, so 30 of 120
        // gives 0.25. At max level the bar is full.
        _expBar.fillAmount = _currentSailor.SailorStats.IsMaxLevelReached
            ? 1
            : _currentSailor.SailorStats.CurrentExp.Value / _currentSailor.SailorStats.NextExpBar;
    }

    private void ShowTraits(Sailor s)
    {
        // Clears the old icons so a previous sailor's traits don't pile up.
        _traitIconsRoot.DestroyChildren();

        // Reads SailorTraits from the sailor's GameObject; each trait gets an icon built from its
        // TraitParams.
        List<Trait> traitsFromStories = s.GetComponent<SailorTraits>().Traits;

        foreach (Trait trait in traitsFromStories)
        {
            TraitGUIItem entry = Instantiate(_traitIconPrefab, _traitIconsRoot);
            entry.Init(trait.TraitParams, true);
        }
    }

    private void Update()
    {
    }

    private void OnDisable()
    {
        // Disabling the window drops the sailor's subscriptions the same way hiding does.
        Clear();
    }

    public override void Hide()
    {
        base.Hide();

        _dismissCanvasGroup.SetVisibility(false);
        // After this call _currentSailor is null, so later resource changes skip the gift-button
        // update.
        Clear();

        if (!_goalCompleted_CloseSailorWindow)
        {
            _goalCompleted_CloseSailorWindow = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_CloseSailorWindow);
        }
    }

    private void Clear()
    {
        Dispose();
        _currentSailor = null;
    }

    private void Dispose()
    {
        // Disposes every per-sailor subscription and empties the list, so the next sailor starts
        // with none.
        for (int i = 0; i < _disposables.Count; i++)
        {
            _disposables[i].Dispose();
        }

        _disposables.Clear();
    }

    public void ShowDismissPopUp(bool mode)
    {
        _dismissCanvasGroup.SetVisibility(mode);
    }

    public void DismissSailor()
    {
        // SilentKill is called on the shown sailor. Then every living worker except the captain
        // loses 1 loyalty, and the window hides.
        _currentSailor.SailorStats.SilentKill();

        for (int i = 0; i < _workersRegistry.AliveWorkers.Count; i++)
        {
            TaskWorker taskWorker = _workersRegistry.AliveWorkers[i];
            if (taskWorker.Sailor.SailorRankID == SailorRankID.Captain) continue;

            taskWorker.Sailor.SailorStats.ModifyStatValue(StatID.Loyalty, -1);
        }

        Hide();
    }

    private void UpdateGiftButtonsAvailability()
    {
        // The resource subscriptions from Init also fire while the window is closed; with no
        // sailor there is nothing to update.
        if (_currentSailor == null) return;

        int loyaltyBoostersCount = _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Gold].Value;
        int healthBoostersCount = _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Medicine].Value;
        int moraleBoostersCount = _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Rum].Value;

        // A button is enabled only when the ship has some of its resource and the matching stat is
        // below full. For example, morale at 0.8 with 3 rum enables the rum button, but full
        // morale disables it regardless of stock.
        _giftButtonCoin.interactable = _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Gold].Value > 0 && _currentSailor.SailorStats.Loyalty.ValueNormalized.Value < 1;
        _giftButtonHerb.interactable = _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Medicine].Value > 0 && _currentSailor.SailorStats.Health.ValueNormalized.Value < 1;
        _giftButtonRum.interactable = _shipResourcesHolder.AllResourcesAmount[Interactables.InteractableObjectID.Rum].Value > 0 && _currentSailor.SailorStats.Morale.ValueNormalized.Value < 1;

        // The tooltips show the current stock of each resource.
        _boostLoyaltyTooltip.TooltipData.LyricalText = $"You have {loyaltyBoostersCount} gold";
        _boostHealthTooltip.TooltipData.LyricalText = $"You have {healthBoostersCount} medicine";
        _boostMoraleTooltip.TooltipData.LyricalText = $"You have {moraleBoostersCount} rum";
    }

    public void GiveSailorCoin()
    {
        // Costs 2 gold for +5 loyalty. Loyalty changes only when TakeResource reports exactly 2
        // taken, and a sailor already at full loyalty costs nothing.
        if (_currentSailor.SailorStats.Loyalty.ValueNormalized.Value < 1)
        {
            if (_shipResourcesHolder.TakeResource(Interactables.InteractableObjectID.Gold, 2) == 2)
                _currentSailor.SailorStats.ModifyStatValue(StatID.Loyalty, 5);
        }
    }

    public void GiveSailorHerb()
    {
        // Costs one medicine for +25 health, under the same rules as the gold gift.
        if (_currentSailor.SailorStats.Health.ValueNormalized.Value < 1)
        {
            if (_shipResourcesHolder.TakeResource(Interactables.InteractableObjectID.Medicine, 1) == 1)
                _currentSailor.SailorStats.ModifyStatValue(StatID.Health, 25);
        }
    }

    public void GiveSailorRum()
    {
        // Costs one rum for +25 morale, under the same rules as the gold gift.
        if (_currentSailor.SailorStats.Morale.ValueNormalized.Value < 1)
        {
            if (_shipResourcesHolder.TakeResource(Interactables.InteractableObjectID.Rum, 1) == 1)
                _currentSailor.SailorStats.ModifyStatValue(StatID.Morale, 25);
        }
    }

    public void OnSpecializationMouseOver()
    {
        _specTooltip.SetAndShow(_currentSailor.SailorStats.SailorSpecializationParams.Value);
    }

    public void UpdateAttributeValue(SailorAttributeID id, Tooltip tooltip)
    {
        SailorAttributes attributes = _currentSailor.SailorAttributes;

        int baseBonus = 0;
        int traitBonus = 0;
        int skillBonus = 0;
        int captainBonus = 0;

        // Each case writes the attribute's total to its label and splits the total into
        // background, trait, skill and captain parts. An unknown id returns without touching the
        // tooltip.
        switch (id)
        {
            case SailorAttributeID.Deckhand:
                _skillDeckhand.text = $"{attributes.Fitness.Value}";

                baseBonus = attributes.Fitness_Permanent;
                traitBonus = attributes.FitnessTraits;
                skillBonus = attributes.FitnessSkillsBonuses;
                captainBonus = attributes.FitnessCaptainBonus;
                break;
            case SailorAttributeID.Fighter:
                _skillFighter.text = $"{attributes.Combat.Value}";
                baseBonus = attributes.Combat_Permanent;
                traitBonus = attributes.CombatTraits;
                captainBonus = attributes.CombatCaptainBonus;
                // The extra share from the specialization multiplier is counted as a skill bonus.
                // With base 3, trait 1, captain 0 and multiplier 2, the combat skill bonuses gain
                // (3 + 1 + 0) × 1 = 4.
                skillBonus = attributes.CombatSkillBonuses + (baseBonus + traitBonus + captainBonus) * (attributes.CombatSpecMultiplier - 1);
                break;
            case SailorAttributeID.Perception:
                _skillPerception.text = $"{attributes.Perception.Value}";

                baseBonus = attributes.Perception_Permanent;
                traitBonus = attributes.PerceptionTraits;
                skillBonus = attributes.PerceptionSkillsBonuses;
                captainBonus = attributes.PerceptionCaptainBonus;
                break;
            case SailorAttributeID.Marksmanship:
                _skillRangeFighter.text = $"{attributes.Marksmanship.Value}";

                baseBonus = attributes.Marksmanship_Permanent;
                traitBonus = attributes.MarksmanshipTraits;
                captainBonus = attributes.MarksmanshipCaptainBonus;
                // Marksmanship uses the same multiplier rule as combat.
                skillBonus = attributes.MarksmanshipSkillBonuses + (baseBonus + traitBonus + captainBonus) * (attributes.MarksmanshipSpecMultiplier - 1);
                break;
            default:
                return;
        }

        string tooltipBonusText = "Breakdown:";

        // Only non-zero parts are listed after the header, so a sailor with no bonuses gets just
        // "Breakdown:".
        if (baseBonus != 0) tooltipBonusText += FormatAttributeTooltip(baseBonus, "from background");
        if (traitBonus != 0) tooltipBonusText += FormatAttributeTooltip(traitBonus, "from traits");
        if (skillBonus != 0) tooltipBonusText += FormatAttributeTooltip(skillBonus, "from sailor skills");
        if (captainBonus != 0) tooltipBonusText += FormatAttributeTooltip(captainBonus, "from captain skills");

        tooltip.TooltipData.LyricalText = tooltipBonusText;
    }

    private string FormatAttributeTooltip(int value, string source)
    {
        // Positive values get an explicit plus sign, and negative ones already carry a minus. So 3
        // with "from traits" adds a new line reading "  +3 from traits".
        return $"\n  {(value > 0 ? "+" : "")}{value} {source}";
    }

    public void SelectPreviousSailor()
    {
        _currentSailorIndex--;

        // Going below index 1 wraps to the last worker, so stepping back never lands on index 0.
        // With 5 workers, going back from index 1 gives index 4.
        if (_currentSailorIndex < 1)
        {
            _currentSailorIndex = _workersRegistry.AllWorkers.Count - 1;
        }

        _currentSailor = _workersRegistry.AllWorkers[_currentSailorIndex].Sailor;
        OpenCurrentSailorInfo();
    }

    public void SelectNextSailor()
    {
        _currentSailorIndex++;

        // Going past the end wraps to index 1, which likewise skips index 0.
        if (_currentSailorIndex >= _workersRegistry.AllWorkers.Count)
        {
            _currentSailorIndex = 1;
        }

        _currentSailor = _workersRegistry.AllWorkers[_currentSailorIndex].Sailor;
        OpenCurrentSailorInfo();
    }
}
