/*
 * Runs the crew management screen for the player's ship. Init takes the ship's components from
 * ShipRefs and subscribes to its reactive stats (turn speed, sail speed factor, cannon accuracy
 * and damage), rewriting the stat texts and tooltips on each change. It also binds each crew group
 * to its workplaces and spawns GUI entries for free workers (loafers), infirmary patients and
 * equipment selection panels. Init must run before the view is shown or disabled, because the
 * handlers and OnDisable use the references it stores. Show pauses game time and hides the hull
 * panel, saving both prior states so Hide can restore them; marine item counts are recounted
 * whenever marine assignments, desired items or spent items change.
 */
using Sailors;
using Ship;
using ShipResources;
using Interactables;
using Encounters;
using Workplaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Tasks;
using ShipShooting;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;
using SaveSystem;
using Quests;

namespace Crew.View
{
public class CrewView : ScreenGUI
{
    [SerializeField] TextMeshProUGUI _playerShipName;
    [SerializeField] GUIShipEquipmentItemsSelectionPanel _itemsSelectionPanelPrefab;
    [SerializeField] RectTransform _itemsSelectionPanelsRoot;
    /// <summary>
    /// Filled at run time in Init: one panel per equipment key that has at least one slot.
    /// </summary>
    List<GUIShipEquipmentItemsSelectionPanel> _itemsSelectionPanels = new List<GUIShipEquipmentItemsSelectionPanel>();
    /// <summary>
    /// Searched by ItemAssignmentID in Init. Every equipment key that has slots needs a matching
    /// group here, because the result of Find is used without a null check.
    /// </summary>
    [SerializeField] List<GUIShipEquipmentItemsSlotsGroup> _itemsSlotsGroups = new List<GUIShipEquipmentItemsSlotsGroup>();
    [SerializeField] GUIEncountersItemsSelectionPanel _encountersItemsSelectionPanel;
    [SerializeField] GUISailorInteractable _guiSailorCrewGroupPrefab;
    [SerializeField] GUISailorInteractable _guiSailorLoaferPrefab;
    [SerializeField] GUISailorInfirmary _guiSailorInfirmaryPrefab;
    [SerializeField] RectTransform _loafersRoot;
    [SerializeField] RectTransform _sickSailorsRoot;
    [SerializeField] GUISailorInteractable _captain;
    [SerializeField] CrewGroup _riggers;
    [SerializeField] CrewGroup _helm;
    [SerializeField] CrewGroup _blackSmith;
    [SerializeField] CrewGroup _cook;
    [SerializeField] CrewGroup _leftCannons;
    [SerializeField] CrewGroup _rightCannons;
    [SerializeField] CrewGroup _marines;
    [SerializeField] FitlerButtonsManager _filterButtons;
    [SerializeField] TextMeshProUGUI _speed;
    [SerializeField] TextMeshProUGUI _turnSpeed;
    [SerializeField] TextMeshProUGUI _leftGunsDamageSum;
    [SerializeField] TextMeshProUGUI _leftGunsAccuracyAverage;
    [SerializeField] TextMeshProUGUI _leftGunsReloadingTimeAverage;
    [SerializeField] TextMeshProUGUI _rightGunsDamageSum;
    [SerializeField] TextMeshProUGUI _rightGunsAccuracyAverage;
    [SerializeField] TextMeshProUGUI _rightGunsReloadingTimeAverage;
    [SerializeField] Tooltip _moveSpeedTooltip;
    [SerializeField] Tooltip _turnSpeedTooltip;
    [SerializeField] Tooltip _leftCannonsAccuracyTooltip;
    [SerializeField] Tooltip _rightCannonsAccuracyTooltip;
    List<CrewGroup> _allCGs = new List<CrewGroup>();
    /// <summary>
    /// GUI entries for free workers who are in condition, matched back to their worker through
    /// AssignedWorker.
    /// </summary>
    List<GUISailorInteractable> _loafers = new List<GUISailorInteractable>();
    /// <summary>
    /// One entry per occupied infirmary slot, kept in step with the infirmary's assign and remove
    /// events.
    /// </summary>
    List<GUISailorInteractable> _sickSailors = new List<GUISailorInteractable>();
    WorkplacesRegistry _workplacesRegistry;
    WorkersRegistry _workersRegistry;

    ShipResourcesHolder _shipResourcesHolder;
    EntityEquipment _entityEquipment;
    Infirmary _infirmary;
    ShipCannons _shipCannons;
    ShipMotor _shipMotor;
    EncounterProcessor _encounterProcessor;
    GUIEncounters _guiEncounters;
    Marines _marinesWorkplace;
    /// <summary>
    /// Holds only the FreeWorkers add/remove subscriptions, which are disposed in OnDestroy; the
    /// stat subscriptions use AddTo(this) instead.
    /// </summary>
    List<IDisposable> _disposables = new List<IDisposable>();
    /// <summary>
    /// Each flag turns true once its quest step reports completion, after which that step is no
    /// longer iterated.
    /// </summary>
    bool _goalCompleted_ShowCrewView;
    bool _goalCompleted_CloseCrewView;
    bool _goalCompleted_Filter;
    bool _goalCompleted_AutoAssign;

    /// <summary>
    /// The pause state before Show, passed back to TogglePause in Hide so an already paused game
    /// stays paused.
    /// </summary>
    bool _wasPausedOnShown;

    public static event Action OnCrewViewShown;
    public static event Action OnCrewViewHidden;

    /// <summary>
    /// Hide shows the hull panel again only if Show found it active and hid it.
    /// </summary>
    bool _hullWasActiveOnShown;

    /// <summary>
    /// Run time
    /// </summary>
    public void Init(SailorsData sailorsData, ShipRefs shipRefs, EncounterProcessor encounterProcessor, GUIEncounters guiEncounters)
    {
        // The prefix is concatenated with the ship's displayed name text.
        _playerShipName.text = "Crew of the " + shipRefs.EntityName.text;

        _entityEquipment = shipRefs.Get<EntityEquipment>();

        _workplacesRegistry = shipRefs.Get<WorkplacesRegistry>();
        _workersRegistry = shipRefs.Get<WorkersRegistry>();

        _shipResourcesHolder = shipRefs.Get<ShipResourcesHolder>();
        _encounterProcessor = encounterProcessor;
        _guiEncounters = guiEncounters;
        // The squad's sailor collection is passed by ref, so the panel receives the field itself
        // rather than a copy of its value.
        _encountersItemsSelectionPanel.Init(_shipResourcesHolder, ref _encounterProcessor.EncountersSquad.AllSailors);
        _shipMotor = shipRefs.Get<ShipMotor>();
        // Each emitted turn speed redraws the turn speed text and tooltip. AddTo(this) ends the
        // subscription when this component's GameObject is destroyed.
        _shipMotor.TurnSpeed.Subscribe(RecalcTurnSpeed).AddTo(this);
        shipRefs.Get<ShipSails>().MaxSpeedWindFactor.Subscribe(RecalcShipSpeed).AddTo(this);

        _shipCannons = shipRefs.Get<ShipCannons>();
        // Any change in the left crew accuracy, or in the accuracy or damage of any left cannon,
        // recomputes the whole left battery summary.
        _shipCannons.SummaryWorkersAccuracySkillCeiled_Left.Subscribe(x => { RecalcLeftCannonsBatteryStats(); }).AddTo(this);

        foreach (var item in _shipCannons.LeftCannonBattery.ShipCannons)
        {
            item.Accuracy.Subscribe(x => { RecalcLeftCannonsBatteryStats(); }).AddTo(this);
            item.Damage.Subscribe(x => { RecalcLeftCannonsBatteryStats(); }).AddTo(this);
        }

        // Mirrors the left battery wiring for the right side.
        _shipCannons.SummaryWorkersAccuracySkillCeiled_Right.Subscribe(x => { RecalcRightCannonsBatteryStats(); }).AddTo(this);

        foreach (var item in _shipCannons.RightCannonBattery.ShipCannons)
        {
            item.Accuracy.Subscribe(x => { RecalcRightCannonsBatteryStats(); }).AddTo(this);
            item.Damage.Subscribe(x => { RecalcRightCannonsBatteryStats(); }).AddTo(this);
        }

        _captain.Init(null, _workersRegistry.Captain, null, new GUISailorInteractableParams(false, false, true));
        // Each crew group gets its workplaces as an array, plus OnAutoAssignWorkerClick as the
        // handler for its auto-assign action.
        _riggers.Init(new[] { _workplacesRegistry.GetWorkplaceByID(WorkplaceID.Riggers) }, OnAutoAssignWorkerClick, new GUISailorInteractableParams(false, true, false));
        _helm.Init(new[] { _workplacesRegistry.GetWorkplaceByID(WorkplaceID.SteeringWheelControlling) }, OnAutoAssignWorkerClick, new GUISailorInteractableParams(false, true, false));
        _blackSmith.Init(new[] { _workplacesRegistry.GetWorkplaceByID(WorkplaceID.BlacksmithStation) }, OnAutoAssignWorkerClick, new GUISailorInteractableParams(false, true, false));
        _cook.Init(new[] { _workplacesRegistry.GetWorkplaceByID(WorkplaceID.Kitchen) }, OnAutoAssignWorkerClick, new GUISailorInteractableParams(false, true, false));

        // The left cannon group covers three workplaces, so one auto-assign handler and one
        // display serve all three guns.
        _leftCannons.Init(new[] {
        _workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft1), _workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft2), _workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonLeft3) }, OnAutoAssignWorkerClick, new GUISailorInteractableParams(false, true, false));

        _rightCannons.Init(new[] {
        _workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight1), _workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight2), _workplacesRegistry.GetWorkplaceByID(WorkplaceID.CannonRight3) }, OnAutoAssignWorkerClick, new GUISailorInteractableParams(false, true, false));

        // These are static events, so they are removed again in OnDisable.
        EncounterSailor.OnDesiredItemChanged_First += UpdateItemsAssignmentSlots;
        EncounterSailor.OnDesiredItemChanged_Second += UpdateItemsAssignmentSlots;


        // The cast with "as" yields null if the Marines workplace is of another type; the
        // subscriptions below need a real Marines instance.
        _marinesWorkplace = _workplacesRegistry.GetWorkplaceByID(WorkplaceID.Marines) as Marines;
        _marinesWorkplace.OnWorkerAssignedToWorkplaceLocal += OnMarinesChanged;
        _marinesWorkplace.OnWorkerRemovedFromWorkplaceLocal += OnMarinesChanged;


        // Each marine entry in the first workers collection is given its index i. The same index
        // also reads WorkersAssigned[i], so the marines workplace needs at least as many assigned
        // slots as there are entries.
        for (int i = 0; i < _marines.GuiWorkplacesWorkersCollection[0].WorkersEntries.Length; i++)
        {
            GUISailorMarine guiSailorMarini = _marines.GuiWorkplacesWorkersCollection[0].WorkersEntries[i] as GUISailorMarine;
            guiSailorMarini.Init(_shipResourcesHolder, _encounterProcessor.EncountersSquad, i, OnMarineItemLeftClick, _marinesWorkplace, _marinesWorkplace.WorkersAssigned[i], OnAutoAssignWorkerClick, new GUISailorInteractableParams(false, true, false));
        }

        // Init loafers
        _workersRegistry.FreeWorkers.ObserveAdd().Subscribe(t => AddLoafer(t.Value)).AddTo(_disposables);
        _workersRegistry.FreeWorkers.ObserveRemove().Subscribe(t => RemoveLoafer(t.Value)).AddTo(_disposables);
        // Workers who are already free at Init are added here. Later changes arrive through the
        // add/remove subscriptions set up just before.
        foreach (var item in _workersRegistry.FreeWorkers)
        {
            AddLoafer(item);
        }


        // Init sick sailors
        _infirmary = _workplacesRegistry.GetWorkplaceByID(WorkplaceID.Infirmary) as Infirmary;
        _infirmary.OnWorkerAssignedToWorkplaceLocal += AddSickSailor;
        _infirmary.OnWorkerRemovedFromWorkplaceLocal += RemoveSickSailor;
        foreach (var item in _infirmary.WorkersAssigned)
        {
            // Empty infirmary slots are skipped, so only occupied slots get an entry.
            if (item.Value)
            {
                AddSickSailor(_infirmary, item.Value);
            }
        }


        // Collects every CrewGroup below this object, including inactive children? No:
        // GetComponentsInChildren without arguments returns active children only.
        _allCGs = GetComponentsInChildren<CrewGroup>().ToList();

        // When a sailor drops out of condition, OnSailorConditionChange refills that sailor's
        // workplace with the best loafer.
        _infirmary.OnSailorNotInCondition += OnSailorConditionChange;

        // Init items selection panels
        foreach (var pair in _entityEquipment.Equipment)
        {
            if (pair.Value.Count == 0) continue; // no slots - no panel
            // Each panel is created under the shared root, named after its key and hidden. The
            // slots group for the same key receives the panel, plus RecalcItemsAmounts to call
            // back.
            GUIShipEquipmentItemsSelectionPanel panel = Instantiate(_itemsSelectionPanelPrefab, _itemsSelectionPanelsRoot);
            panel.Init(pair.Key, _shipResourcesHolder, pair.Value);
            panel.name = string.Format("ItemSelection_{0}", pair.Key);
            panel.Hide();
            _itemsSelectionPanels.Add(panel);
            _itemsSlotsGroups.Find(t => t.ItemAssignmentID == pair.Key).Init(panel, _shipResourcesHolder, pair.Value, RecalcItemsAmounts);
        }

        // Spending an item can change what marines carry, so it triggers a recount of the marine
        // slots.
        _encounterProcessor.OnSpendItem += OnSpendItem;

        // Gives the marine slots and squad item counts their first values. The item id argument is
        // not read by the handler.
        UpdateItemsAssignmentSlots(InteractableObjectID.None);


    }

    /// <summary>
    /// Removes the plain C# event handlers added in Init. The loafer subscriptions are released
    /// separately, in OnDestroy.
    /// </summary>
    void OnDisable()
    {
        EncounterSailor.OnDesiredItemChanged_First -= UpdateItemsAssignmentSlots;
        EncounterSailor.OnDesiredItemChanged_Second -= UpdateItemsAssignmentSlots;

        _marinesWorkplace.OnWorkerAssignedToWorkplaceLocal -= OnMarinesChanged;
        _marinesWorkplace.OnWorkerRemovedFromWorkplaceLocal -= OnMarinesChanged;


        _infirmary.OnWorkerAssignedToWorkplaceLocal -= AddSickSailor;
        _infirmary.OnWorkerRemovedFromWorkplaceLocal -= RemoveSickSailor;

        _infirmary.OnSailorNotInCondition -= OnSailorConditionChange;
        _encounterProcessor.OnSpendItem -= OnSpendItem;
    }

    /// <summary>
    /// Saves the hull panel's visibility and the pause state before forcing a pause, then raises
    /// OnCrewViewShown. The second TogglePause argument is the pause state: true here, and the
    /// saved value in Hide.
    /// </summary>
    public override void Show()
    {
        if (!_goalCompleted_ShowCrewView)
        {
            _goalCompleted_ShowCrewView = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_OpenCrewView);
        }
        // Read before hiding, so Hide knows whether to show the panel again.
        _hullWasActiveOnShown = MonoSingleton<GUIHub>.Me.GuiTopPanel.GUIPlayerHull.IsActive;
        if (_hullWasActiveOnShown)
        {
            MonoSingleton<GUIHub>.Me.GuiTopPanel.GUIPlayerHull.Hide();
        }
        // Filters are reset on every open.
        _filterButtons.Reset();

        _wasPausedOnShown = MonoSingleton<GameTimeManager>.Me.GameIsPaused;
        MonoSingleton<GameTimeManager>.Me.TogglePause(true, true);
        base.Show();

        OnCrewViewShown?.Invoke();

    }
    /// <summary>
    /// Reverses Show: hides the view and any open item panels, raises OnCrewViewHidden, shows the
    /// hull panel again if it was visible, and puts back the saved pause state.
    /// </summary>
    public override void Hide()
    {
        if (!_goalCompleted_CloseCrewView)
        {
            _goalCompleted_CloseCrewView = QuestsAccessor.IterateScenarioQuestStepByStep(QuestScenarioID.TTR_CloseCrewView);
        }

        base.Hide();
        HideAllItemsPanels();
        OnCrewViewHidden?.Invoke();
        if (_hullWasActiveOnShown)
        {
            MonoSingleton<GUIHub>.Me.GuiTopPanel.GUIPlayerHull.Show();
        }
        MonoSingleton<GameTimeManager>.Me.TogglePause(true, _wasPausedOnShown);

    }
    /// <summary>
    /// Closes every equipment selection panel and the marine item panel. It is called before any
    /// click action, so no stale panel stays open.
    /// </summary>
    void HideAllItemsPanels()
    {
        for (int i = 0; i < _itemsSelectionPanels.Count; i++)
        {
            _itemsSelectionPanels[i].Hide();
        }
        _encountersItemsSelectionPanel.Hide();
    }
    void OnDestroy()
    {
        ClearDisposables();
    }

    /// <summary>
    /// Recalc item amounts in ship
    /// </summary>
    public void RecalcItemsAmounts()
    {
        Dictionary<InteractableObjectID, int> _amounts = new Dictionary<InteractableObjectID, int>();
        foreach (var pair in _entityEquipment.Equipment)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                if (!_amounts.ContainsKey(pair.Value[i].Value))
                {
                    _amounts.Add(pair.Value[i].Value, 1);
                }
                else
                {
                    _amounts[pair.Value[i].Value]++;
                }
            }
        }
        for (int i = 0; i < _itemsSelectionPanels.Count; i++)
        {

            for (int j = 0; j < _itemsSelectionPanels[i].Items.Count; j++)
            {
                _itemsSelectionPanels[i].Items[j].OnAmountChangedInShip(_amounts.ContainsKey(_itemsSelectionPanels[i].Items[j].ResourceID) ? _amounts[_itemsSelectionPanels[i].Items[j].ResourceID] : 0);
            }
        }
    }

    /// <summary>
    /// Workers who are not in condition get no loafer entry; when such a worker is later removed,
    /// RemoveLoafer finds nothing and does nothing.
    /// </summary>
    void AddLoafer(ReactiveProperty<TaskWorker> worker)
    {
        if (!worker.Value.Sailor.SailorStats.InCondition.Value) return;
        GUISailorInteractable loafer = Instantiate(_guiSailorLoaferPrefab, _loafersRoot);
        loafer.Init(null, worker, null, new GUISailorInteractableParams(true, true, true));
        _loafers.Add(loafer);
    }
    void RemoveLoafer(ReactiveProperty<TaskWorker> worker)
    {
        // The match uses the TaskWorker the reactive property holds at removal time.
        GUISailorInteractable loafer = _loafers.FirstOrDefault(t => t.AssignedWorker == worker.Value);
        if (loafer)
        {
            _loafers.Remove(loafer);
            Destroy(loafer.gameObject);
        }
    }

    void AddSickSailor(Workplace workplace, TaskWorker worker)
    {
        GUISailorInfirmary gUISailorInfirmary = Instantiate(_guiSailorInfirmaryPrefab, _sickSailorsRoot);
        // OnSailorHeal is given as the action for this entry.
        gUISailorInfirmary.Init(_shipResourcesHolder, null, worker, OnSailorHeal, new GUISailorInteractableParams(false, false, true));
        _sickSailors.Add(gUISailorInfirmary);
    }
    void RemoveSickSailor(Workplace workplace, TaskWorker worker)
    {
        // Matched by TaskWorker reference; if there is no entry, nothing happens.
        GUISailorInteractable sailor = _sickSailors.FirstOrDefault(t => t.AssignedWorker == worker);
        if (sailor)
        {
            _sickSailors.Remove(sailor);
            Destroy(sailor.gameObject);
        }
    }
    /// <summary>
    /// Takes one Medicine from the ship's stock. Healing starts only if exactly one unit was taken,
    /// so with no medicine the click has no effect.
    /// </summary>
    void OnSailorHeal(GUISailorInteractable sailorInfirmary)
    {
        HideAllItemsPanels();
        // try to take the resource from ShipResourcesHolder
        if (_shipResourcesHolder.TakeResource(InteractableObjectID.Medicine, 1) == 1)
        {
            sailorInfirmary.AssignedWorker.Sailor.SailorStats.StartHealingProcess();
        }
    }
    void ClearDisposables()
    {
        _disposables.ForEach(t => t.Dispose());
        _disposables.Clear();
    }

    /// <summary>
    /// Fills the clicked workplace with a loafer from a snapshot list. Each loafer's attribute
    /// value is first updated for the workplace's attribute id, and the list is sorted by
    /// AttributeSum, highest first. The first loafer whose specialization matches the workplace
    /// therefore has the best sum among the matches; if none match, the top loafer overall is
    /// taken. Example: A has 5 and is a gunner, B has 8 and is a cook; a gunner workplace takes A,
    /// and a workplace matching neither takes B.
    /// </summary>
    void OnAutoAssignWorkerClick(GUISailorInteractable sailorInteractable)
    {
        HideAllItemsPanels();

        List<GUISailorInteractable> _currentlyDisplayedLoafers = _loafers.ToList();

        // With no loafers the click does nothing.
        if (_currentlyDisplayedLoafers.Count == 0) return;
        _currentlyDisplayedLoafers.ForEach(t => t.UpdateAttributeValue(sailorInteractable.IWorkersAssignable.SailorAttributeID, false));
        _currentlyDisplayedLoafers = _currentlyDisplayedLoafers.OrderByDescending(t => t.AttributeSum).ToList();

        // if a loafer has the specialization of the workplace - assign the best of them
        bool theresSomeOne = false;
        foreach (var loafer in _currentlyDisplayedLoafers)
        {
            if (loafer.AssignedWorker.Sailor.SailorStats.SailorSpecializationParams.Value.SpecializationID == sailorInteractable.IWorkersAssignable.WorkplaceParams.SailorSpecializationID)
            {
                sailorInteractable.AssignWorkerCallback(loafer.AssignedWorker);
                theresSomeOne = true;
                break;
            }
        }
        if (!theresSomeOne) sailorInteractable.AssignWorkerCallback(_currentlyDisplayedLoafers[0].AssignedWorker);
        _currentlyDisplayedLoafers.RemoveAt(0);

    }

    /// <summary>
    /// Replaces a worker who fell out of condition with the loafer that has the highest
    /// AttributeSum for that workplace's attribute. Specialization is ignored here. The handler
    /// stops for other ships, when there are no loafers, when there is no workplace, and for the
    /// infirmary itself.
    /// </summary>
    void OnSailorConditionChange(Sailor sailor, Workplace workplace)
    {
        // only for player's ship
        if (sailor.MasterShip is not PlayerShipRefs) return;
        if (_loafers.Count == 0) return;
        if (!workplace) return;
        if (workplace.WorkplaceParams.WorkplaceID == WorkplaceID.Infirmary) return;

        List<GUISailorInteractable> _currentlyDisplayedLoafers = _loafers.ToList();

        _currentlyDisplayedLoafers.ForEach(t => t.UpdateAttributeValue(workplace.SailorAttributeID, false));
        _currentlyDisplayedLoafers = _currentlyDisplayedLoafers.OrderByDescending(t => t.AttributeSum).ToList();

        workplace.AssignWorker(_currentlyDisplayedLoafers[0].AssignedWorker, false);

    }

    /// <summary>
    /// The speed is shown as v times 100, truncated: v=0.456 gives "45". The tooltip lists the
    /// sails bonus, the riggers' total (both scaled by 100), the captain and combat-order bonuses
    /// (not scaled) and the sails health factor as a percent. Lines whose value is zero are left
    /// out, except the sails bonus and the health factor.
    /// </summary>
    void RecalcShipSpeed(float v)
    {
        _speed.text = string.Format("{0}", (int)(v * 100));
        string str = "";
        str += string.Format("+{0} from equipped sails", (int)(_shipMotor.Sails.MaxSpeedBonusFromSails * 100));
        if (_shipMotor.Sails.RiggersWorkplace.SummaryWorkersAttributes.Value > 0)
            str += string.Format("\n+{0} from total Riggers Fitness", (int)(_shipMotor.Sails.RiggersWorkplace.SummaryWorkersAttributes.Value * 100));
        if (_shipMotor.Sails.ShipSpeedBonusToWorkerSkillsFromCaptainSkill > 0f)
            str += string.Format("\n+{0} from Captain's skill", (int)(_shipMotor.Sails.ShipSpeedBonusToWorkerSkillsFromCaptainSkill));
        if (_shipMotor.Sails.ShipSpeedBonusFromManeuver + _shipMotor.Sails.ShipSpeedBonusFromManeuverBetter > 0f)
            str += string.Format("\n+{0} from combat orders", (int)(_shipMotor.Sails.ShipSpeedBonusFromManeuver + _shipMotor.Sails.ShipSpeedBonusFromManeuverBetter));
        str += string.Format("\n\tMultiplied by: {0}% (sails hp)", (int)(_shipMotor.Sails.SailsHealthFactor * 100));

        _moveSpeedTooltip.TooltipData.Header = "Ship's maximum movement speed: " + _speed.text;
        _moveSpeedTooltip.TooltipData.Body = str;
        _moveSpeedTooltip.TooltipData.LyricalText = "How fast the ship moves in a straight line. 6 points roughly translate to 1knot max speed.";
    }
    /// <summary>
    /// The turn speed is truncated to an int. The combat-order line adds the captain-skill part to
    /// the order bonus, but it only appears when the order bonus is positive and a rudder exists.
    /// </summary>
    void RecalcTurnSpeed(float v)
    {
        _turnSpeed.text = string.Format("{0}", (int)v);
        string str = "";
        str += string.Format("+{0} from equipped steering wheel", (int)_shipMotor.TurnSpeedBonus_Helm);
        str += string.Format("\n+{0} from equipped sails", (int)_shipMotor.TurnSpeedBonus_Riggers);
        if (_shipMotor.TurnSpeedBonus_Helmsman > 0)
            str += string.Format("\n+{0} from Helmsman's Fitness", (int)_shipMotor.TurnSpeedBonus_Helmsman);
        if (_shipMotor.Rudder != null && _shipMotor.Rudder.ShipTurnSpeedBonusFactor_FromOrder > 0f)
            str += string.Format("\n+{0} from combat order", (int)(_shipMotor.Rudder.ShipTurnSpeedBonusFactor_FromOrder + _shipMotor.Rudder.ShipTurnSpeedBonusFactor_FromCaptainSkill));

        _turnSpeedTooltip.TooltipData.Header = "Ship's turn speed factor: " + _turnSpeed.text;
        _turnSpeedTooltip.TooltipData.Body = str;
        _turnSpeedTooltip.TooltipData.LyricalText = "How fast the ship can turn";
    }
    /// <summary>
    /// Damage is summed over the left battery; accuracy is averaged, then the crew's accuracy is
    /// added on top. Each cannon's accuracy is truncated before an integer division. Example:
    /// accuracies 30.9, 20 and 25 give 75/3=25, and crew skill 4 then shows "29". This expects at
    /// least one cannon in the battery.
    /// </summary>
    void RecalcLeftCannonsBatteryStats()
    {

        int damageAv = 0;
        int accAv = 0;
        int accAv_Summary = 0;

        foreach (var item in _shipCannons.LeftCannonBattery.ShipCannons)
        {
            damageAv += (int)item.Damage.Value;
            accAv += (int)item.Accuracy.Value;
        }
        accAv /= _shipCannons.LeftCannonBattery.ShipCannons.Length;

        accAv_Summary = accAv + _shipCannons.SummaryWorkersAccuracySkillCeiled_Left.Value;

        _leftGunsDamageSum.text = string.Format("{0}", damageAv);
        _leftGunsAccuracyAverage.text = string.Format("{0}", accAv_Summary);


        string str = "";

        // If the combined accuracy is not positive, the tooltip body is left empty.
        if (accAv_Summary > 0)
        {
            if (accAv > 0)
            {
                str += string.Format("+{0} from equipped cannons (average value)\n", accAv);
            }
            if (_shipCannons.SummaryWorkersAccuracySkillCeiled_Left.Value > 0)
            {
                str += string.Format("+{0} from Gunner's Combat skill", _shipCannons.SummaryWorkersAccuracySkillCeiled_Left.Value);
            }
        }

        _leftCannonsAccuracyTooltip.TooltipData.Body = str;
    }
    /// <summary>
    /// Same calculation as RecalcLeftCannonsBatteryStats, for the right battery.
    /// </summary>
    void RecalcRightCannonsBatteryStats()
    {
        int damageAv = 0;
        int accAv = 0;
        int accAv_Summary = 0;

        foreach (var item in _shipCannons.RightCannonBattery.ShipCannons)
        {
            damageAv += (int)item.Damage.Value;
            accAv += (int)item.Accuracy.Value;
        }
        accAv /= _shipCannons.RightCannonBattery.ShipCannons.Length;
        accAv_Summary = accAv + _shipCannons.SummaryWorkersAccuracySkillCeiled_Right.Value;

        _rightGunsDamageSum.text = string.Format("{0}", damageAv);
        _rightGunsAccuracyAverage.text = string.Format("{0}", accAv_Summary);

        string str = "";
        if (accAv_Summary > 0)
        {
            if (accAv > 0)
            {
                str += string.Format("+{0} from equipped cannons (average value)\n", accAv);
            }
            if (_shipCannons.SummaryWorkersAccuracySkillCeiled_Right.Value > 0)
            {
                str += string.Format("+{0} from Gunner's Combat skill", _shipCannons.SummaryWorkersAccuracySkillCeiled_Right.Value);
            }
        }

        _rightCannonsAccuracyTooltip.TooltipData.Body = str;
    }


    /// <summary>
    /// Clicking the background closes any open item panel.
    /// </summary>
    public void OnBGClick()
    {
        HideAllItemsPanels();
    }

    // SailorMarini
    void OnMarinesChanged(Workplace workplace, TaskWorker worker)
    {
        UpdateItemsAssignmentSlots(InteractableObjectID.None);
    }
    /// <summary>
    /// Places the marine item panel at the clicked slot, shifted right by half the slot's rect
    /// width. The panel is then opened for that sailor and item slot.
    /// </summary>
    void OnMarineItemLeftClick(RectTransform itemRect, ushort sailorID, int itemSlotID)
    {
        _encountersItemsSelectionPanel.VisualsRect.position = itemRect.position + new Vector3(itemRect.rect.width * 0.5f, 0f, 0f);
        _encountersItemsSelectionPanel.Show(itemRect, sailorID, itemSlotID);
    }

    void OnSpendItem(InteractableObjectID itemID, TaskWorker worker, int amount)
    {
        UpdateItemsAssignmentSlots(InteractableObjectID.None);
    }


    /// <summary>
    /// The item id is not used. Each marine entry up to WorkersAssigned.Count redraws its items,
    /// and then the squad item counts are rebuilt.
    /// </summary>
    void UpdateItemsAssignmentSlots(InteractableObjectID itemID)
    {
        for (int i = 0; i < _marinesWorkplace.WorkersAssigned.Count; i++)
        {
            GUISailorMarine guiSailorMarini = _marines.GuiWorkplacesWorkersCollection[0].WorkersEntries[i] as GUISailorMarine;
            guiSailorMarini.UpdateItems();
        }
        RecalcItemsAmountsInMarines();
    }
    /// <summary>
    /// Counts the first and second desired items of every marine entry that has a worker, looking
    /// up each sailor in the squad by UniqueID. Items set to None are not counted. Example: one
    /// marine wants X and Y, another wants X; this gives X=2 and Y=1, and every other panel item
    /// gets 0.
    /// </summary>
    void RecalcItemsAmountsInMarines()
    {
        Dictionary<InteractableObjectID, int> _amounts = new Dictionary<InteractableObjectID, int>();
        for (int i = 0; i < _marines.GuiWorkplacesWorkersCollection[0].WorkersEntries.Length; i++)
        {
            GUISailorInteractable gUISailorInteractable = _marines.GuiWorkplacesWorkersCollection[0].WorkersEntries[i];
            // Empty marine slots have no squad sailor to look up.
            if (gUISailorInteractable.AssignedWorker == null) continue;
            EncounterSailor encounterSailor = _encounterProcessor.EncountersSquad.AllSailors[gUISailorInteractable.AssignedWorker.Sailor.UniqueID];
            if (encounterSailor.DesiredItem_First != InteractableObjectID.None)
            {
                if (!_amounts.ContainsKey(encounterSailor.DesiredItem_First))
                {
                    _amounts.Add(encounterSailor.DesiredItem_First, 1);
                }
                else
                {
                    _amounts[encounterSailor.DesiredItem_First]++;
                }
            }
            if (encounterSailor.DesiredItem_Second != InteractableObjectID.None)
            {
                if (!_amounts.ContainsKey(encounterSailor.DesiredItem_Second))
                {
                    _amounts.Add(encounterSailor.DesiredItem_Second, 1);
                }
                else
                {
                    _amounts[encounterSailor.DesiredItem_Second]++;
                }
            }
        }

        for (int i = 0; i < _encountersItemsSelectionPanel.Items.Count; i++)
        {
            _encountersItemsSelectionPanel.Items[i].OnAmountChangedInSquad(_amounts.ContainsKey(_encountersItemsSelectionPanel.Items[i].ResourceID) ? _amounts[_encountersItemsSelectionPanel.Items[i].ResourceID] : 0);
        }
    }

}
}
