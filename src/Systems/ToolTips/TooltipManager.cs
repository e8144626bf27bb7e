/*
 * Drives one shared tooltip panel for whichever Tooltip source last called Toggle. Toggle decides
 * whether to hide or to switch source, and UpdateTooltip fills the header, body, lyrical text and
 * optional sailor stats from GUITooltipData, then lays out and places the panel. Each frame,
 * Update moves the panel with the cursor, refreshes it when the source's data reports WasChanged,
 * and hides it when the source is destroyed or inactive. Hide clears both source and data, so Show
 * works only after UpdateTooltip has stored data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipManager : ScreenGUI
{
    [SerializeField] private TextMeshProUGUI _headerText;
    [SerializeField] private TextMeshProUGUI _bodyText;
    [SerializeField] private TextMeshProUGUI _lyricalText;
    
    [SerializeField] private GameObject _sailorGraphics;
    [SerializeField] private TextMeshProUGUI _fitnessValue;
    [SerializeField] private TextMeshProUGUI _combatValue;
    [SerializeField] private TextMeshProUGUI _perceptionValue;
    [SerializeField] private TextMeshProUGUI _marksmanshipValue;
    [SerializeField] private TextMeshProUGUI _hpValue;
    [SerializeField] private TextMeshProUGUI _loyaltyValue;
    [SerializeField] private TextMeshProUGUI _moraleValue;
    [SerializeField] private TextMeshProUGUI _workplaceText;
    [SerializeField] private Image _workplaceIcon;
    [SerializeField] private Sprite _workplaceIconDefault;

    [SerializeField] private Transform _visuals;
    [SerializeField] private Vector2 _offsetFromCursor;
    private bool _isActive;
    private RectTransform _visualsRect;
    private RectTransform _screenRect;

    private float _defaultWidth = 420;

    /// <summary>
    /// Set only by UpdateTooltip and cleared by Hide; SetPosition reads its offset, so it runs only
    /// while this is set.
    /// </summary>
    private GUITooltipData _currentData;
    private Tooltip _srcGameobject;

    private void Start()
    {
        _visualsRect = _visuals.GetComponent<RectTransform>();
        _screenRect = _canvas.GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (_isActive)
        {
            if (_srcGameobject == null || !_srcGameobject.gameObject.activeInHierarchy)
            {
                Hide();
                return;
            }

            SetPosition();
            // The flag is read from the source but cleared on _currentData; these are one object
            // because UpdateTooltip only accepts the source's own data.
            if (_srcGameobject.TooltipData.WasChanged)
            {
                UpdateTooltip(_srcGameobject.TooltipData);
                _currentData.SetWasChanged(false);
            }
        }
    }

    public void Toggle(GUITooltipData data, bool v, Tooltip srcGameobject)
    {
        if (_srcGameobject == null && _currentData != null)
        {
            //if source was already deleted manually disable graphics before set active 
            _currentData.EnableSailorGraphics = false;
        }

        if (!v || data.IsEmpty())
        {
            Hide();
            return;
        }

        //if source is different or there is tooltip without source we use new tooltip data
        if (srcGameobject != null && _srcGameobject != srcGameobject || _currentData != data)
        {
            // Since && binds tighter than ||, the switch happens when a non-null source differs or
            // the data differs; a null source with new data clears _srcGameobject, and
            // UpdateTooltip then returns without showing anything.
            _srcGameobject = srcGameobject;
            UpdateTooltip(data);
        }
    }

    public void UpdateTooltip(GUITooltipData data)
    {
        if (_srcGameobject== null || _srcGameobject.TooltipData != data) return;
        _currentData = data;
        // Literal backslash-n pairs become real line breaks, written back into the data object
        // itself.
        _currentData.Header = _currentData.Header.Replace("\\n", "\n");
        _currentData.Body = _currentData.Body.Replace("\\n", "\n");
        _currentData.LyricalText = _currentData.LyricalText.Replace("\\n", "\n");
        //for tooltips with replacable data
        _headerText.text = _currentData.HeaderTextParameters.Length > 0
            ? ReadTextBlock(_currentData.Header, _currentData.HeaderTextParameters)
            : _currentData.Header.Contains('{')
                ? ""
                : _currentData.Header;

        // As with the header, text with parameters goes through ReadTextBlock, while text without
        // parameters that still has a '{' is shown empty rather than with raw placeholders.
        _bodyText.text = _currentData.BodyTextParameters.Length > 0
            ? ReadTextBlock(_currentData.Body, _currentData.BodyTextParameters)
            : _currentData.Body.Contains('{')
                ? ""
                : _currentData.Body;
        
        _lyricalText.text = _currentData.LyricalText;
        
        if (_currentData.EnableSailorGraphics != _sailorGraphics.activeSelf)
        {
            _sailorGraphics.SetActive(_currentData.EnableSailorGraphics);
        }
        
        if (_currentData.EnableSailorGraphics)
        {
            _fitnessValue.text = $"{_currentData.SailorFitness}";
            _combatValue.text = $"{_currentData.SailorCombat}";
            _perceptionValue.text = $"{_currentData.SailorPerception}";
            _marksmanshipValue.text = $"{_currentData.SailorMarksmanship}";

            _hpValue.text = _currentData.SailorHP ?? "";
            _loyaltyValue.text = _currentData.SailorLoyalty ?? "";
            _moraleValue.text = _currentData.SailorMorale ?? "";

            _workplaceText.text = _currentData.SailorWorkplace;
            _workplaceIcon.sprite = _currentData.SailorWorkplaceIcon != null
                ? _currentData.SailorWorkplaceIcon
                : _workplaceIconDefault;
        }

        // Rebuilding the layout before SetPosition makes the edge checks use the new text's size;
        // the rebuild and placement run again after Show.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_visualsRect);
        SetPosition();
        Show();
        
        LayoutRebuilder.ForceRebuildLayoutImmediate(_visualsRect);
        SetPosition();
    }

    /// <summary>
    /// Counts every '{' as one placeholder; a missing or wrong-length parameter array is replaced
    /// by that many nulls, which format as empty. Example: "Crew {0}/{1}" with ["5"] counts 2,
    /// drops the given value and yields "Crew /".
    /// </summary>
    private string ReadTextBlock(string text, string[] textParams)
    {
        if (text == "") return "";
        int paramsCount = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '{') paramsCount++;
        }
        if (textParams == null || textParams.Length != paramsCount)
        {
            textParams = new string[paramsCount];
        }
        
        return string.Format(text, textParams);
    }

    /// <summary>
    /// Places the panel at cursor plus both offsets, moving it left by its width when its right
    /// edge would reach the scaled canvas width, and up by its height when its bottom would not
    /// stay above zero. Example: cursor x 1800 plus 20, width 420, canvas 1920 at scale 1 gives
    /// 2240 ≥ 1920, so x becomes 1400.
    /// </summary>
    private void SetPosition()
    {
        Vector2 offsetFromCursor = _offsetFromCursor + _currentData.AdditionalOffset;

        float newPositionX = Input.mousePosition.x + offsetFromCursor.x;
        float newPositionY = Input.mousePosition.y + offsetFromCursor.y;
        newPositionX = newPositionX + _visualsRect.sizeDelta.x < _screenRect.sizeDelta.x * _screenRect.localScale.x
            ? newPositionX
            : newPositionX - _visualsRect.sizeDelta.x;
        newPositionY = newPositionY - _visualsRect.sizeDelta.y > 0
            ? newPositionY
            : newPositionY + _visualsRect.sizeDelta.y;

        _visualsRect.transform.position = new Vector3(newPositionX, newPositionY, 0);
    }

    public override void Show()
    {
        if (_currentData == null || _currentData.IsEmpty()) return;
        base.Show();
        _isActive = true;
    }

    public override void Hide()
    {
        base.Hide();
        _srcGameobject = null;
        _isActive = false;
        _currentData = null;
    }
}
