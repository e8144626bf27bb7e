/*
 * Renders one specialization effect row: an icon, the required value coloured active or inactive,
 * and the bonus with a smaller coloured comment on a second line.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpecEffectEntryUI : MonoBehaviour
{
    [SerializeField] private Image _attributeIcon;
    [SerializeField] private TextMeshProUGUI _requiredValueScalingText;
    [SerializeField] private TextMeshProUGUI _effectsText;
    [SerializeField] private Color _activeColor;
    [SerializeField] private Color _inActiveColor;

    public void Set(bool isActive, Sprite sprite, string requiredValue, string bonus, string bonusComment)
    {
        _attributeIcon.sprite = sprite;
        _requiredValueScalingText.text = $"{requiredValue}";
        _requiredValueScalingText.color = isActive ? _activeColor : _inActiveColor;
        _effectsText.text = $"{bonus}" + $"\n<size=16><color=#D49968>{bonusComment}</color></size>";
        // Re-activates the row because the tooltip hides rows a specialization does not use.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }
}
