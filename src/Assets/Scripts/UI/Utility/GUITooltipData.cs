/*
 * Serializable tooltip content made of header, body and lyrical text, with an offset and width
 * adjustment. Alongside the EnableSailorGraphics flag it holds a block of sailor stats and icons.
 * The copy constructor builds a separate instance from another tooltip's data. Clear and IsEmpty
 * deal only with the text fields.
 */
using UnityEngine;

[System.Serializable]
public class GUITooltipData
{
    [SerializeField]
    public Vector2 AdditionalOffset = new Vector2();

    [SerializeField]
    public float AdditionalWidth = 0;

    public string Header = "";

    [TextArea(4, 20)]
    public string Body = "";

    [TextArea(4, 20)]
    public string LyricalText = "";

    [HideInInspector]
    public string[] HeaderTextParameters = new string[0];
    
    [HideInInspector]
    public string[] BodyTextParameters = new string[0];

    /// <summary>
    /// Changed only through SetWasChanged; nothing in this class sets it when other fields change.
    /// </summary>
    public bool WasChanged { get; private set; }

    [HideInInspector]
    public bool EnableSailorGraphics;

    public void SetWasChanged(bool v)
    {
        WasChanged = v;
    }

    [HideInInspector]
    public string SailorExperience;

    [HideInInspector]
    public Sprite SailorExperienceIcon;

    [HideInInspector]
    public Sprite SailorWorkplaceIcon;

    [HideInInspector]
    public string SailorWorkplace { get; private set; }

    [HideInInspector]
    public int SailorFitness;

    [HideInInspector]
    public int SailorCombat;
    [HideInInspector]
    public int SailorPerception;

    [HideInInspector]
    public int SailorMarksmanship;

    [HideInInspector]
    public string SailorHP;

    [HideInInspector]
    public string SailorLoyalty;

    [HideInInspector]
    public string SailorMorale;

    public void SetWorkplace(string workplace)
    {
        SailorWorkplace = workplace;
    }


    /// <summary>
    /// A new instance has empty strings rather than null text, and its parameter arrays are empty.
    /// </summary>
    public GUITooltipData()
    {
        Header = string.Empty;
        Body = string.Empty;
        LyricalText = string.Empty;
        HeaderTextParameters = new string[0];
        BodyTextParameters = new string[0];
        EnableSailorGraphics = false;
    }
    /// <summary>
    /// Copies every field except the two parameter arrays, which start empty. Sprite fields refer
    /// to the same sprites as the source.
    /// </summary>
    public GUITooltipData(GUITooltipData tooltipData)
    {
        AdditionalOffset = tooltipData.AdditionalOffset;
        AdditionalWidth = tooltipData.AdditionalWidth;
        Header = tooltipData.Header;
        Body = tooltipData.Body;
        LyricalText = tooltipData.LyricalText;
        HeaderTextParameters = new string[0];
        BodyTextParameters = new string[0];
        EnableSailorGraphics = tooltipData.EnableSailorGraphics;
        SailorFitness = tooltipData.SailorFitness;
        SailorCombat = tooltipData.SailorCombat;
        SailorPerception = tooltipData.SailorPerception;
        SailorMarksmanship = tooltipData.SailorMarksmanship;
        SailorHP = tooltipData.SailorHP;
        SailorLoyalty = tooltipData.SailorLoyalty;
        SailorMorale = tooltipData.SailorMorale;
        SailorExperience = tooltipData.SailorExperience;
        SetWorkplace(tooltipData.SailorWorkplace);
        SailorExperienceIcon = tooltipData.SailorExperienceIcon;
        SailorWorkplaceIcon = tooltipData.SailorWorkplaceIcon;
        SetWasChanged(tooltipData.WasChanged);
    }
    /// <summary>
    /// Resets only the three text fields and the sailor flag. Offset, width, parameter arrays,
    /// WasChanged and sailor stats keep their values.
    /// </summary>
    public void Clear()
    {
        Header = string.Empty;
        Body = string.Empty;
        LyricalText = string.Empty;
        EnableSailorGraphics = false;
    }
    public bool IsEmpty()
    {
        // Compares with string.Empty, so a null field counts as not empty. For example, a null
        // Header with an empty Body and LyricalText returns false.
        if (Header == string.Empty && Body == string.Empty && LyricalText == string.Empty)
            return true;
        return false;
    }
}
