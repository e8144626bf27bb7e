/*
 * Fills and positions a hover tooltip for one sailor specialization. Set copies the icon, name and
 * lyrical text from the params. For a real specialization, SetEffects writes effect rows coloured
 * by the sailor's attributes, plus optional extra text. The None ID instead shows a selection
 * prompt and hides every row. SetAndShow reuses the attributes stored by the last Set, so Set must
 * have received a sailor before a non-None specialization is shown. While visible, Update keeps
 * the panel beside the mouse.
 */
using Skills;
using Stats;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class CharacterWindowSpecializationTooltip : MonoBehaviour
{
    [SerializeField] private RectTransform _visualsRect;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Image _specIcon;
    [SerializeField] private TextMeshProUGUI _specNameText;
    [SerializeField] private TextMeshProUGUI _effectsWhenAssignedText;
    /// <summary>
    /// SetEffects writes indexes 0 to 2, so the array needs at least three entries; entries a case
    /// does not use are deactivated.
    /// </summary>
    [SerializeField] private SpecEffectEntryUI[] _effects;
    [SerializeField] private TextMeshProUGUI _extraCustomText;
    [SerializeField] private TextMeshProUGUI _lyricalText;

    [SerializeField] private Sprite _fitnessSprite;
    [SerializeField] private Sprite _meleeCombatSprite;
    [SerializeField] private Sprite _marksmanshipSprite;
    [SerializeField] private Sprite _perceptionSprite;

    /// <summary>
    /// Attributes of the sailor last passed to Set; SetAndShow reuses them when only the
    /// specialization changes.
    /// </summary>
    private SailorAttributes _attributes;
    private SpecializationParams _specParams;

    /// <summary>
    /// Canvas RectTransform, looked up lazily on the first SetPosition call and cached afterwards.
    /// </summary>
    private RectTransform _canvasRect;
    /// <summary>
    /// Set by Show and Hide; Update repositions the panel only while this is true.
    /// </summary>
    private bool _isVisible;

    public void Set(SailorAttributes attributes, SpecializationParams specParams)
    {
        // A null params leaves the previously shown content and stored attributes untouched.
        if (specParams == null) return;

        _attributes = attributes;
        _specParams = specParams;

        _specIcon.sprite = specParams.Icon;
        _specNameText.text = specParams.Name;
        _lyricalText.text = specParams.TooltipLyrical;

        // The None ID has no effects to list, so all effect entries and the extra text are hidden
        // and the header becomes a selection prompt.
        if (specParams.SpecializationID == SailorSpecializationID.None)
        {
            _effectsWhenAssignedText.text = "Click to select specialization for this sailor.";
            foreach (var effectEntry in _effects)
            {
                effectEntry.gameObject.SetActive(false);
            }
            _extraCustomText.gameObject.SetActive(false);
            return;
        }

        // The header names the workplace from GetWorkplaceName; an ID it does not map leaves an
        // empty name after "as".
        _effectsWhenAssignedText.text = $"Effects when assigned as {GetWorkplaceName(specParams.SpecializationID)}";
        SetEffects(specParams.SpecializationID);
    }

    /// <summary>
    /// Reads the four attribute values once. In each case, the first argument for a row is whether
    /// the sailor meets that row's threshold; for example, a Cook with perception 3 gets row 0
    /// active (3 &gt;= 2) and row 1 inactive (3 &lt; 4). Rows and extra text a case does not use
    /// are deactivated, since an earlier call may have shown them.
    /// </summary>
    private void SetEffects(SailorSpecializationID specID)
    {
        var fitnessValue = _attributes.Fitness.Value;
        var perceptionValue = _attributes.Perception.Value;
        var meleeCombatValue = _attributes.Combat.Value;
        var marksmanshipValue = _attributes.Marksmanship.Value;


        // IDs without a case change nothing, leaving whatever the last call showed.
        switch (specID)
        {
            case SailorSpecializationID.Rigger:
                _effects[0].Set(true, _fitnessSprite, "~", $"+{fitnessValue} ship move speed", $"+1 per fitness");
                _effects[1].Set(fitnessValue >= 4, _fitnessSprite, "4", $"5% faster ship acceleration", $"requires fitness 4 to unlock");
                _extraCustomText.gameObject.SetActive(false);
                _effects[2].gameObject.SetActive(false);
                break;
            case SailorSpecializationID.Helmsman:
                _effects[0].Set(true, _fitnessSprite, "~", $"+{fitnessValue} ship maximum turn speed", $"+1 per fitness");
                _effects[1].Set(perceptionValue >= 4, _perceptionSprite, "4", $"50% less damage from hitting reefs", $"requires perception 4 to unlock");
                _extraCustomText.gameObject.SetActive(false);
                _effects[2].gameObject.SetActive(false);
                break;
            case SailorSpecializationID.Gunner:
                _effects[0].Set(true, _marksmanshipSprite, "~", $"+{marksmanshipValue} cannons shooting accuracy", $"+1 per marksmanship");
                _effects[1].Set(marksmanshipValue >= 4, _marksmanshipSprite, "4", $"+10% cannons shooting accuracy", $"requires marksmanship 4 to unlock");
                _effects[2].gameObject.SetActive(false);
                _extraCustomText.gameObject.SetActive(true);
                _extraCustomText.text = $"Gains x2 experience from naval combat";
                break;
            case SailorSpecializationID.Cook:
                _effects[0].Set(perceptionValue >= 2, _perceptionSprite, "2", $"crew consumes 10% less food", $"requires perception 2 to unlock");
                _effects[1].Set(perceptionValue >= 4, _perceptionSprite, "4", $"you gain 20% more food from all sources", $"requires perception 4 to unlock");
                _effects[2].gameObject.SetActive(false);
                _extraCustomText.gameObject.SetActive(false);
                break;
            case SailorSpecializationID.Artisan:
                _effects[0].Set(perceptionValue >= 2, _perceptionSprite, "2", $"10% chance to not spend any resources on crafting", $"requires perception 2 to unlock");
                _effects[1].Set(perceptionValue >= 4, _perceptionSprite, "4", $"you can craft advanced expedition items", $"requires perception 4 to unlock");
                _effects[2].gameObject.SetActive(false);
                _extraCustomText.gameObject.SetActive(false);
                break;
            case SailorSpecializationID.Soldier:
                _effects[0].Set(fitnessValue >= 4, _fitnessSprite, "4", $"Double melee combat attribute", $"requires fitness 4 to unlock");
                _effects[1].Set(perceptionValue >= 4, _perceptionSprite, "4", $"Double marksmanship attribute", $"requires perception 4 to unlock");
                _effects[2].Set(fitnessValue >= 6, _fitnessSprite, "6", $"Receives 25% less damage in text encounters", $"requires fitness 6 to unlock");
                _extraCustomText.gameObject.SetActive(true);
                _extraCustomText.text = $"Gains no experience from sailing";
                _extraCustomText.text += $"\nGains x2 experience from text encounters";
                break;
            case SailorSpecializationID.Pathfinder:
                _effects[0].Set(perceptionValue >= 3, _perceptionSprite, "3", $"+2 fitness", $"requires perception 3 to unlock");
                _effects[1].Set(perceptionValue >= 5, _perceptionSprite, "5", $"Double marksmanship attribute", $"requires perception 5 to unlock");
                _effects[2].gameObject.SetActive(false);
                _extraCustomText.gameObject.SetActive(true);
                _extraCustomText.text = $"Gains 1 loyalty after completing island encounter";
                _extraCustomText.text += $"\nGains no experience from sailing";
                _extraCustomText.text += $"\nGains x2 experience from text encounters";
                break;
        }
    }

    private string GetWorkplaceName(SailorSpecializationID specID)
    {
        switch (specID)
        {
            case SailorSpecializationID.Rigger:
                return "Rigger";
            case SailorSpecializationID.Helmsman:
                return "Helmsman";
            case SailorSpecializationID.Gunner:
                return "Gunner";
            case SailorSpecializationID.Pathfinder:
                return "Forager";
            case SailorSpecializationID.Artisan:
                return "Blacksmith";
            case SailorSpecializationID.Cook:
                return "Cook";
            case SailorSpecializationID.Soldier:
                return "Forager";
            default:
                return "";
        }
    }

    /// <summary>
    /// Swaps the specialization while keeping the attributes from the last Set, then rebuilds the
    /// content and shows the panel; a null params skips the rebuild but still shows the old
    /// content.
    /// </summary>
    public void SetAndShow(SpecializationParams specParams)
    {
        _specParams = specParams;
        Set(_attributes, _specParams);
        Show();
    }
    
    /// <summary>
    /// Forces layout rebuilds around becoming visible so the panel's sizeDelta matches the new
    /// text, which SetPosition relies on to keep the panel on screen.
    /// </summary>
    public void Show()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(_visualsRect);
        _canvasGroup.SetVisibility(true);
        _isVisible = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(_visualsRect);
    }
    public void Hide()
    {
        _canvasGroup.SetVisibility(false);
        _isVisible = false;
    }

    private void Update()
    {
        if (_isVisible)
        {
            SetPosition();
        }
    }

    /// <summary>
    /// Offsets the panel 25 right of and 25 below the mouse. It flips left if its right edge would
    /// pass the canvas width times scale, and flips up if its bottom would drop below 0. Example:
    /// mouse (1800, 100), panel 300x200, canvas 1920 wide at scale 1: x = 1825, and 1825 + 300
    /// &gt;= 1920, so x becomes 1525; y = 75, and 75 - 200 is not &gt; 0, so y becomes 275.
    /// </summary>
    private void SetPosition()
    {
        float x = Input.mousePosition.x + 25;
        float y = Input.mousePosition.y - 25;

        if (_canvasRect == null)
            _canvasRect = _visualsRect.GetParentCanvas().GetComponent<RectTransform>();

        x = x + _visualsRect.sizeDelta.x < _canvasRect.sizeDelta.x * _canvasRect.localScale.x ? x : x - _visualsRect.sizeDelta.x;
        y = y - _visualsRect.sizeDelta.y > 0 ? y : y + _visualsRect.sizeDelta.y;

        _visualsRect.transform.position = new Vector3(x, y, 0);
    }
}
