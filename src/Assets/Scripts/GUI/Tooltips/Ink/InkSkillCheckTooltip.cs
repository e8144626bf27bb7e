/*
 * Shows a skill-check tooltip for an encounter and keeps it beside the mouse cursor while it is
 * visible. SetData first parses the check type string and then the action or skill string. It then
 * asks the encounter squad for the group size and skill total, and turns the difficulty and the
 * per-sailor bonus into a success chance, label and colour. ProcessType must run before
 * ProcessActionSkill, because ProcessType replaces the affected-group label and ProcessActionSkill
 * may append a tool suffix to it. Update moves the tooltip only between Show and Hide.
 */
using Encounters;
using Ship;
using Skills;
using Stats;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class InkSkillCheckTooltip : MonoBehaviour
{
    /// <summary>
    /// Group selector passed to every EncountersSquad query: ProcessType sets 20 for foragers and
    /// best sailor, 0 for crew and -1 for a single sailor.
    /// </summary>
    private int _among = -1;
    /// <summary>
    /// Stays -1 except when the type string is a numeric sailor id.
    /// </summary>
    private int _specificSailorID = -1;

    [SerializeField]
    private RectTransform _visualsRect;

    [SerializeField]
    private TextMeshProUGUI _attributeDifficultyText;
    [SerializeField]
    private TextMeshProUGUI _affectedGroupText;
    [SerializeField]
    private TextMeshProUGUI _successChanceText;
    [SerializeField]
    private TextMeshProUGUI _checkBonusText;
    [SerializeField]
    private TextMeshProUGUI _avgSkillText;

    /// <summary>
    /// Success percentages indexed by difficulty minus the average sailor bonus, clamped to 0..13;
    /// indices 0-2 read as CERTAIN and index 13 as IMPOSSIBLE.
    /// </summary>
    private readonly int[] _checkSuccessChances = new [] { 
        100, 100, 100, 
        97, 92, 83, 
        72, 58, 42, 
        28, 17, 8, 3, 0 };

    private EquipmentEffectID _actionID;
    private string _actionString;
    private SailorAttributeID _skillID;
    private string _skillString;
    private CheckType _type;

    [SerializeField]
    private Color _highChanceColor;
    [SerializeField]
    private Color _mediumChanceColor;
    [SerializeField]
    private Color _lowChanceColor;
    [SerializeField]
    private Color _impossibleChanceColor;
    [SerializeField]
    private Color _absoluteChanceColor;

    int _skillValue;
        
    bool _isVisible;

    RectTransform _canvasRect;

    public void Show()
    {
        gameObject.SetActive(true);
        _isVisible = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        _isVisible = false;
    }

    public void SetData(EncounterProcessor encounterProcessor, string type, string actionSkill, int difficulty)
    {
        // Reset before ProcessType so an id from an earlier actor check does not leak into a group
        // check.
        _specificSailorID = -1;
        ProcessType(type);
        ProcessActionSkill(actionSkill);

        // get amount of sailors involved & their summary skill
        int amountOfSailors = (int)encounterProcessor.EncountersSquad.GetGroupSize(_among, _actionString, _skillString);

        switch (_type)
        {
            case CheckType.Actor:
                _skillValue = (int)encounterProcessor.EncountersSquad.GetSailorsSummarySkill(_among, _specificSailorID, _actionString, _skillString);
                amountOfSailors = 1;
                break;
            case CheckType.Foragers:
            case CheckType.Crew:
                _skillValue = (int)encounterProcessor.EncountersSquad.GetSailorsSummarySkill(_among, _specificSailorID, _actionString, _skillString);
                break;
            case CheckType.BestSailor:
                _skillValue = (int)encounterProcessor.EncountersSquad.GetBestSailorSkill(_among, _actionString, _skillString);
                amountOfSailors = 1;
                break;
        }

        _attributeDifficultyText.text = $"{SailorAttributes.GetName(_skillID)}: {difficulty}";

        SetChanceText(difficulty, _skillValue, amountOfSailors);
    }

    private void ProcessActionSkill(string actionSkill)
    {
        _actionString = actionSkill;
        _actionID = EncountersSquad.ActionStringToID(actionSkill);
        switch (_actionID)
        {
            // An unknown action means the string names a stat directly, so it becomes the skill
            // and the action is sent as "basic".
            case EquipmentEffectID.None:
                _actionString = "basic";
                _skillString = actionSkill;
                _skillID = EncountersSquad.StatStringToID(actionSkill);
                break;
            case EquipmentEffectID.ENC_CanMineOre:
                // Appended to the label ProcessType just wrote, giving e.g. "Foragers(pickaxes)".
                _affectedGroupText.text += $"(pickaxes)";
                _skillID = SailorAttributeID.Deckhand;
                _skillString = $"fitness";
                break;
            case EquipmentEffectID.ENC_CanChopTrees:
                _affectedGroupText.text += $"(axes)";
                _skillID = SailorAttributeID.Deckhand;
                _skillString = $"fitness";
                break;

            case EquipmentEffectID.ENC_CombatBonus_MeleeCombat:
                _skillID = SailorAttributeID.Fighter;
                _skillString = $"combat";
                break;
            case EquipmentEffectID.ENC_CombatBonus_RangeCombat:
                _skillID = SailorAttributeID.Marksmanship;
                _skillString = $"marksmanship";
                break;

            default:
                _skillID = SailorAttributeID.Deckhand;
                _skillString = $"fitness";
                break;
        }
    }

    private void SetChanceText(int difficulty, int skillValue, int amountOfSailors)
    {
        // Integer division truncates twice: skill 30 over 3 sailors gives 30/3/2 = 5; with
        // difficulty 8 the index is 3, so 97%, HIGH.
        int averageSailorBonus = amountOfSailors > 0 ? skillValue / amountOfSailors / 2 : 0;

        // With no sailors the table is skipped and the chance is 0, which shows IMPOSSIBLE.
        int successChance = amountOfSailors > 0 ? _checkSuccessChances[Mathf.Clamp(difficulty - averageSailorBonus, 0, 13)] : 0;

        if (successChance == 0)
        {
            _successChanceText.text = $"IMPOSSIBLE";
            _successChanceText.color = _impossibleChanceColor;
        }
        else if (successChance < 40)
        {
            _successChanceText.text = $"LOW";
            _successChanceText.color = _lowChanceColor;
        }
        else if (successChance < 75)
        {
            _successChanceText.text = $"MEDIUM";
            _successChanceText.color = _mediumChanceColor;
        }
        else if (successChance < 100)
        {
            _successChanceText.text = $"HIGH";
            _successChanceText.color = _highChanceColor;
        }
        else
        {
            _successChanceText.text = $"CERTAIN";
            _successChanceText.color = _absoluteChanceColor;
        }

        _successChanceText.text += $"\n{successChance}%";

        // The number is drawn 4 points larger than the label, and a plus sign is added only for a
        // positive bonus.
        _checkBonusText.text = $"skill bonus: <size={_checkBonusText.fontSize+4}>{(averageSailorBonus > 0 ? "+" : "")}{averageSailorBonus}</size>";

        // Returning here keeps the average below from dividing by zero.
        if (amountOfSailors < 1)
        {
            _avgSkillText.text = "There are no sailors that can participate in this check";
            return;
        }

        // Unlike the truncated bonus, this shows the real average to one decimal, e.g. 31/3 as
        // 10.3.
        var skillString = $"<size=20><color=#EECB98>{(float)skillValue / amountOfSailors:F1}</color></size>";

        _avgSkillText.text = $"Average skill {skillString} based on" +
                                $"\n<size=20><color=#EECB98>{amountOfSailors}</color></size> sailors divided by 2.";
    }

    private void ProcessType(string type)
    {
        switch (type)
        {
            case "foragers":
                _type = CheckType.Foragers;
                _affectedGroupText.text = "Foragers";
                _among = 20;
                break;
            case "crew":
                _type = CheckType.Crew;
                _affectedGroupText.text = "Whole crew";
                _among = 0;
                break;
            case "best_sailor":
                _type = CheckType.BestSailor;
                _among = 20;
                _affectedGroupText.text = "Sailor with highest skill";
                break;
            default:
                _type = CheckType.Actor;
                _affectedGroupText.text = "Selected sailor";
                _among = -1;
                // Any other string is read as a sailor id; a non-numeric value makes int.Parse
                // throw a FormatException.
                _specificSailorID = int.Parse(type);
                break;
        }
    }

    enum CheckType
    {
        Actor, Foragers, Crew, BestSailor
    }

    void Update()
    {
        if (_isVisible)
        {
            SetPosition();
        }
    }

    void SetPosition()
    {
        float x = Input.mousePosition.x;
        float y = Input.mousePosition.y;

        // The parent canvas rect is looked up once, on the first positioning, and reused
        // afterwards.
        if (_canvasRect == null)
        {
            _canvasRect = _visualsRect.GetParentCanvas().GetComponent<RectTransform>();
        }

        // Flips the tooltip to the left of the cursor when its width would run past the canvas
        // width scaled by the canvas scale.
        x = (x + _visualsRect.sizeDelta.x < _canvasRect.sizeDelta.x * _canvasRect.localScale.x) ? x : x - _visualsRect.sizeDelta.x;
        // When the cursor is less than one tooltip height above the bottom, the tooltip is moved
        // up by its height.
        y = (y - _visualsRect.sizeDelta.y > 0) ? y : y + _visualsRect.sizeDelta.y;

        _visualsRect.transform.position = new Vector3(x, y);
    }
}
