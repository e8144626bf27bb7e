/*
 * Swaps a label's text for a fixed hover string while the pointer is over this object. When the
 * pointer leaves, it restores the text captured on the most recent enter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleTextContent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TextMeshProUGUI _textRef;
    [SerializeField] private string _mouseEnterValue;
    
    private string _storedValue;

    public void OnPointerEnter(PointerEventData eventData)
    {
        ToggleText(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ToggleText(false);
    }

    private void ToggleText(bool mode)
    {
        if (mode)
        {
            _storedValue = _textRef.text;
            _textRef.text = _mouseEnterValue;
        }
        else
        {
            _textRef.text = _storedValue;
        }
    }
}
