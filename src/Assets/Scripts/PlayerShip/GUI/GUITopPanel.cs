/*
 * Drives the player ship's top HUD panel, and Init must be called once with the ship refs before
 * any of it updates. Init binds the hull, guns and sails stats to percentage labels and tooltips.
 * It subscribes to worker-count changes and to static SailorStats events to refresh the loyalty,
 * dying and healing counters. It also subscribes to ration and working-mode changes for the
 * health-trend icon and food time. Reactive subscriptions end with the component through AddTo,
 * while the static events are removed in OnDisable. Tutorial quest changes hide or show the panel.
 */
using System;
using System.Linq;
using Combat.Naval;
using Quests;
using Rations;
using Sailors;
using Ship;
using Stats;
using Tasks;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using WorldMap;

public class GUITopPanel : ScreenGUI
{
    [SerializeField]
    private GUIPlayerHull _guiPlayerHull;
    public GUIPlayerHull GUIPlayerHull => _guiPlayerHull;

    [SerializeField]
    private TextMeshProUGUI _hullHP;
    [SerializeField]
    private TextMeshProUGUI _sailsHP;
    [SerializeField]
    private TextMeshProUGUI _gunsHP;

    [SerializeField]
    private Tooltip _hullTooltip;
    [SerializeField]
    private Tooltip _gunsTooltip;
    [SerializeField]
    private Tooltip _sailsTooltip;

    [SerializeField]
    private Image _hullIcon;
    [SerializeField]
    private Image _sailIcon;
    [SerializeField]
    private Image _gunsIcon;

    [SerializeField]
    private Sprite _repairSprite;
    private float _repairBonusFactor = 1;

    [SerializeField]
    private TextMeshProUGUI _loyaltyText;
    [SerializeField]
    private Tooltip _loyaltyTooltip;

    [SerializeField]
    private TextMeshProUGUI _dyingSailorsText;
    [SerializeField]
    private Tooltip _dyingSailorsTooltip;

    [SerializeField]
    private TextMeshProUGUI _healingSailorsText;
    [SerializeField]
    private Tooltip _healingSailorsTooltip;

    [SerializeField]
    private TextMeshProUGUI _foodLeftoverInDays;
    [SerializeField]
    private Tooltip _foodTooltipTooltip;

    [SerializeField]
    private Image _hpTrendIcon;

    [SerializeField]
    private HPTrendWrapper[] _hpTrends;

    [SerializeField]
    private Tooltip _hpTrendTooltip;

    [SerializeField]
    private TextMeshProUGUI _shipNameText;

    private PlayerShipRefs _playerShipRefs;
    private WorkersRegistry _workersRegistry;

    private RationOnShip _rationOnShip;
    private WorkingMode.WorkingModeOnShip _workingModeOnShip;

    private ShipResources.ShipResourcesHolder _shipResourcesHolder;

    private PlayerMutiny _mutinySystemRef;

    private Stat _hullStat;
    private Stat _sailsStat;
    private Stat _gunsStat;

    private Sprite _defaultSpriteHull;
    private Sprite _defaultSpriteSails;
    private Sprite _defaultSpriteGuns;
    public void Init(PlayerShipRefs playerShipRefs, QuestsHolder questsHolder, GUIWorldMap guiWorldMap)
    {
        _playerShipRefs = playerShipRefs;

        //Player ship GUI
        _guiPlayerHull.Init(playerShipRefs, guiWorldMap);

        // Displayed values come from EntityStats, and a missing stat just leaves its label
        // unbound.
        EntityStats playerStats = _playerShipRefs.Get<EntityStats>();
        Stat stat = playerStats.GetStat(StatID.ShipHull);
        if (stat != null)
        {
            InitStat(stat, _hullHP, _hullTooltip);
        }
        stat = playerStats.GetStat(StatID.ShipGuns);
        if (stat != null)
        {
            InitStat(stat, _gunsHP, _gunsTooltip);
        }
        stat = playerStats.GetStat(StatID.Sailing);
        if (stat != null)
        {
            InitStat(stat, _sailsHP, _sailsTooltip);
        }
        
        _defaultSpriteHull = _hullIcon.sprite;
        _defaultSpriteSails = _sailIcon.sprite;
        _defaultSpriteGuns = _gunsIcon.sprite;

        questsHolder.CurrentFirstQuestScenario.Subscribe(OnCurrentFirstQuestScenarioChanged).AddTo(this);

        var playerShipStats = _playerShipRefs.Get<PlayerShipStats>();

        _hullStat = playerShipStats.GetStat(StatID.ShipHull);
        _sailsStat = playerShipStats.GetStat(StatID.Sailing);
        _gunsStat = playerShipStats.GetStat(StatID.ShipGuns);

        _workersRegistry = _playerShipRefs.Get<WorkersRegistry>();

        // _mutinySystemRef is still unassigned here, so this first pass takes the else branch in
        // UpdateLoyaltyText, which fetches PlayerMutiny, and leaves out the mutiny line.
        UpdateLoyaltyText();

        // RecalcSailorStates also calls UpdateLoyaltyText, so together with the next subscription
        // the loyalty text is rebuilt twice per alive-count change.
        _workersRegistry.AliveWorkers.ObserveCountChanged().Subscribe(x =>
        {
            RecalcSailorStates();
        }).AddTo(this);

        _workersRegistry.AliveWorkers.ObserveCountChanged().Subscribe(x =>
        {
            UpdateLoyaltyText();
        }).AddTo(this);
        
        _workersRegistry.AllWorkers.ObserveCountChanged().Subscribe(x =>
        {
            UpdateLoyaltyText();
        }).AddTo(this);

        // These static events fire for sailors of any ship; OnSailorConditionStateChanged filters
        // them, and OnDisable removes the handlers.
        SailorStats.OnSailorChangeCondition += OnSailorConditionStateChanged;
        SailorStats.OnSailorChangeConditionWarning += OnSailorConditionStateChanged;
        SailorStats.OnSailorLoyaltyChange += OnSailorConditionStateChanged;

        // A null sailor passes the ship filter, so this forces the first computation of the dying
        // and healing counters.
        OnSailorConditionStateChanged(null, false);

        _rationOnShip = _playerShipRefs.Get<RationOnShip>();
        _workingModeOnShip = _playerShipRefs.Get<WorkingMode.WorkingModeOnShip>();
        _shipResourcesHolder = playerShipRefs.Get<ShipResources.ShipResourcesHolder>();
        
        // The ration, working-mode and resource refs must be assigned above, because these
        // subscriptions call handlers that read them.
        _rationOnShip.FoodLeftOverInMinutes.Subscribe(UpdateFoodLeftover).AddTo(this);
        _rationOnShip.CurrentRationModeParams.Subscribe(OnRationModeParamsChanged).AddTo(this);
        _workingModeOnShip.CurrentWorkingModeParams.Subscribe(OnWorkingModeParamsChanged).AddTo(this);

        _mutinySystemRef = _playerShipRefs.Get<PlayerMutiny>();
    }

    private void OnDisable()
    {
        SailorStats.OnSailorChangeCondition -= OnSailorConditionStateChanged;
        SailorStats.OnSailorChangeConditionWarning -= OnSailorConditionStateChanged;
        SailorStats.OnSailorLoyaltyChange -= OnSailorConditionStateChanged;
    }

    private void OnSailorConditionStateChanged(Sailor sailor, bool v)
    {
        // Events from sailors on ships other than the player's are ignored.
        if (sailor && sailor.MasterShip is not PlayerShipRefs)
        {
            return;
        }

        RecalcSailorStates();
    }

    private void UpdateLoyaltyText()
    {
        // The captain is never counted as disloyal.
        TaskWorker[] disloyalSailors = _workersRegistry.AliveWorkers
            .Where(t => t.Sailor.SailorStats.Loyalty.IsCritical && t.Sailor.SailorRankID != SailorRankID.Captain).ToArray();

        // Assumes exactly one captain among the alive workers: 6 alive with 2 disloyal shows
        // "3/5".
        var captainSailors = 1;
        var allSailors = _workersRegistry.AliveWorkers.Count - captainSailors;
        _loyaltyText.text = $"{allSailors - disloyalSailors.Length}/{allSailors}";

        string bodyTooltip = "";
        bodyTooltip += $"You have {disloyalSailors.Length} disloyal sailors:";
        for (int i = 0; i < disloyalSailors.Length; i++)
        {
            bodyTooltip += $"\n{disloyalSailors[i].Sailor.Name} ({disloyalSailors[i].GetWorkplaceWithStat()})";
        }

        if (_mutinySystemRef != null)
        {
            bodyTooltip += $"\n\nMutiny chance: {_mutinySystemRef.MutinyChanceDisplay}% (daily)";
        }
        else
        {
            _mutinySystemRef = _playerShipRefs.Get<PlayerMutiny>();
        }

        _loyaltyTooltip.TooltipData.Body = bodyTooltip;
        
        string lyricalTooltip = "";

        lyricalTooltip += "Mutiny can happen if at least half of the crew is disloyal. You can increase loyalty by keeping high morale or paying gold to disloyal sailors.";
        // The crew cap is shown minus one, which keeps the captain out of the count as the label
        // above does.
        lyricalTooltip += $"\n\nYou can have a maximum of {_workersRegistry.MAX_SAILORS.Value-1} sailors in the crew.";

        _loyaltyTooltip.TooltipData.LyricalText = lyricalTooltip;
        
        
    }

    /// <summary>
    /// Rebuilds the loyalty text first and then the dying and healing counts and tooltips, leaving
    /// out the captain.
    /// </summary>
    private void RecalcSailorStates()
    {
        UpdateLoyaltyText();
        
        TaskWorker[] dyingSailors = _workersRegistry.AliveWorkers
            .Where(t => t.Sailor.SailorStats.CurrentInfirmaryState.Value == InfirmaryState.Dying && t.Sailor.SailorRankID != SailorRankID.Captain).ToArray();

        _dyingSailorsText.text = $"{dyingSailors.Length}";

        string bodyTooltip = "";
        if (dyingSailors.Length > 0)
        {
            bodyTooltip += $"{dyingSailors.Length} are dying due to low health:";
        }
        else
        {
            bodyTooltip += $"Crew is health at the moment.";
        }
        for (int i = 0; i < dyingSailors.Length; i++)
        {
            var sailor = dyingSailors[i].Sailor;

            // Dying time is treated as minutes and truncated to whole hours.
            var dyingTimeInHours = (int) sailor.SailorStats.CurrentDyingTime / 60;

            string dyingTimeString = "";
            if (dyingTimeInHours < 24)
            {
                dyingTimeString = $"{dyingTimeInHours}h";
            }
            else
            {
                // From 24 hours up, days are shown as hours/24+1: 30h shows "2d" and 48h shows
                // "3d".
                dyingTimeString = $"{dyingTimeInHours / 24+1}d";
            }

            bodyTooltip +=
                $"\n{dyingTimeString} - {sailor.Name} ({sailor.SailorStats.SailorSpecializationParams?.Value.Name}, level {sailor.SailorStats.CurrentLevel.Value+1})";
        }

        _dyingSailorsTooltip.TooltipData.Body = bodyTooltip;

        TaskWorker[] healingSailors = _workersRegistry.AliveWorkers
            .Where(t => t.Sailor.SailorStats.CurrentInfirmaryState.Value == InfirmaryState.Healing && t.Sailor.SailorRankID != SailorRankID.Captain).ToArray();

        _healingSailorsText.text = $"{healingSailors.Length}";

        bodyTooltip = "";
        if (healingSailors.Length > 0)
        {
            bodyTooltip += $"{healingSailors.Length} sailors are currently being cured in infirmary:";
        }
        else
        {
            bodyTooltip += "No sailors are currently being cured in infirmary.";
        }
        for (int i = 0; i < healingSailors.Length; i++)
        {
            var sailor = healingSailors[i].Sailor;

            // The infirmary timer is scaled by HealingTime into minutes, then truncated to hours
            // as for dying sailors.
            var healingTimeInHours = (int) (sailor.SailorStats.CurrentInfirmaryStateTimer.Value * SailorStatsModifier.HealingTime) / 60;

            string healingTimeString = "";
            if (healingTimeInHours < 24)
            {
                healingTimeString = $"{healingTimeInHours}h";
            }
            else
            {
                healingTimeString = $"{healingTimeInHours / 24+1}d";
            }

            bodyTooltip +=
                $"\n{healingTimeString} - {sailor.Name} ({sailor.SailorStats.SailorSpecializationParams?.Value.Name}, level {sailor.SailorStats.CurrentLevel.Value+1})";
        }

        _healingSailorsTooltip.TooltipData.Body = bodyTooltip;
    }

    private void OnRationModeParamsChanged(RationModeParams rationModeParams)
    {
        RecalcTrendSum();
    }

    private void OnWorkingModeParamsChanged(WorkingMode.WorkingModeParams workingModeParams)
    {
        RecalcTrendSum();
    }

    /// <summary>
    /// The per-day health of the ration and the working mode are added and truncated to an int, and
    /// that sum must equal some HPTrendWrapper value exactly.
    /// </summary>
    private void RecalcTrendSum()
    {
        int trendSum = (int)(_rationOnShip.CurrentRationModeParams.Value.SailorHealthPerDay + _workingModeOnShip.CurrentWorkingModeParams.Value.SailorHealthPerDay);

        HPTrendWrapper wrapper = _hpTrends.FirstOrDefault(t => t.Value == trendSum);

        if (wrapper == null)
        {
            // With no match the icon and tooltip keep their previous values.
            Debug.LogError($"Can't find trend wrapper for value {trendSum}");
            return;
        }
        
        _hpTrendIcon.sprite = wrapper.Sprite;
        _hpTrendTooltip.TooltipData.Body = $"{(trendSum > 0 ? "+" : "")}{trendSum} health/day for all sailors";
    }

    private void OnCurrentFirstQuestScenarioChanged(QuestScenario questScenario)
    {
        // The hover-over tutorial step hides the panel and the open-crew-view step shows it again.
        if (questScenario == null) return;

        if (questScenario.QuestParamsScenario.QuestID == QuestScenarioID.TTR_HoverOver)
        {
            Hide();
        }

        if (questScenario.QuestParamsScenario.QuestID == QuestScenarioID.TTR_OpenCrewView)
        {
            Show();
        }
    }

    /// <summary>
    /// Each stat gets three subscriptions: the percentage text, the "current/max" tooltip header,
    /// and the state description rebuilt when the state index changes.
    /// </summary>
    private void InitStat(Stat stat, TextMeshProUGUI textValue, Tooltip tooltip)
    {
        stat.ValueFLOAT.Subscribe(x =>
        {
            // Shown as a whole percent of the maximum, e.g. 45 of 60 gives "75%".
            textValue.text = $"{stat.ValueFLOAT.Value/stat.MaxValue*100:F0}%";
        }).AddTo(this);

        stat.ValueFLOAT.Subscribe(x =>
        {
            tooltip.TooltipData.Header = $"{stat.StatParams.StatName} {stat.ValueFLOAT.Value:F0}/{stat.MaxValue}";
        }).AddTo(this);

        stat.CurrentStatStateIndex.Subscribe(x =>
        {
            OnStatStateChanged(stat, tooltip);
        }).AddTo(this);
    }

    /// <summary>
    /// The loop runs over all states but writes only the current one, so the body holds that
    /// state's name in a tan colour and one tab-indented line per effect.
    /// </summary>
    private void OnStatStateChanged(Stat stat, Tooltip tooltip)
    {
        tooltip.TooltipData.Body = "";
        for (int i = stat.StatParams.States.Length - 1; i >= 0; i--)
        {
            if (stat.CurrentStatStateIndex.Value == i)
            {
                string pre = stat.CurrentStatStateIndex.Value == i ? $"<color=#{UnityEngine.ColorUtility.ToHtmlStringRGB(new Color(0.83f, 0.68f, 0.46f))}>" : $"";
                string after = stat.CurrentStatStateIndex.Value == i ? "</color>" : "";

                StatState state = stat.StatParams.States[i];
                tooltip.TooltipData.Body += pre+state.NamePublic + "\n";
                for (int j = 0; j < state.StateEffects.Length; j++)
                {
                    tooltip.TooltipData.Body += "\t" + StateEffect.GetEffectDescription(state.StateEffects[j]) + "\n";
                }

                tooltip.TooltipData.Body += after;
            }
        }
    }

    private void UpdateFoodLeftover(int inMinutes)
    {
        // Both steps round up: 61 minutes gives 2h, and 1500 minutes gives 25h and then 2 days.
        int inHours = Mathf.CeilToInt(inMinutes / 60f);

        int inDays = Mathf.CeilToInt(inHours / 24f);
        
        // Up to 24 hours stays in hours ("24h"), and anything longer switches to days ("2d").
        string result = inDays <= 1 ? $"{inHours}h" : $"{inDays}d";

        _foodLeftoverInDays.text = result;

        string tooltip = String.Empty;

        tooltip += $"{_shipResourcesHolder.TotalFoodAmount.Value} food in storage\n";
        tooltip += $"Daily consumption: {_rationOnShip.DailyFoodConsumption(_rationOnShip.CurrentRationMode.Value)} food\n";
        // The morale line counts food types with a positive stored amount.
        tooltip +=
            $"Sailors gain {_rationOnShip.MoralePerDay} morale per day due to having {_shipResourcesHolder.FoodResourcesAmount.Count(t=>t.Value.Value > 0)} different types of food in their rations\n";
        
        _foodTooltipTooltip.TooltipData.Body = tooltip;
    }
}
