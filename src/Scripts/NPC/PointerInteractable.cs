using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the player click the object; a disabled one gets no clicks.
/// </summary>
public class PointerInteractable : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private UnityEvent _onLeftClick = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            _onLeftClick.Invoke();
        }
    }
}
