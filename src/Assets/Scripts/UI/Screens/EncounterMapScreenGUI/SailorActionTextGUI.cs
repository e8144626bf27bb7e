/*
 * Writes the given string into its TextMeshPro label, replacing earlier text.
 */
using TMPro;
using UnityEngine;

public class SailorActionTextGUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _actionText;

    public void SetText(string s)
    {
        _actionText.text = s;
    }
}
