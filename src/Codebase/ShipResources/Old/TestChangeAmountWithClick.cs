/*
 * Helper that ShipResourcesGUI attaches to each resource row: right-clicking the row takes items
 * of that row's resource from the ShipResourcesHolder passed to Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ShipResources
{
    public class TestChangeAmountWithClick : MonoBehaviour, IPointerDownHandler
    {
        private Interactables.InteractableObjectID _resourceType;
        private ShipResourcesHolder _shipResourcesHolder;

        public void Init(ShipResourcesHolder holder, Interactables.InteractableObjectID resourceType)
        {
            _shipResourcesHolder = holder;
            _resourceType = resourceType;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Modifiers pick the amount: right-click with left Shift takes 5, with left Control
            // takes 25, and alone takes 1. Shift is tested first, so holding both keys takes 5;
            // other buttons do nothing.
            if (eventData.button == PointerEventData.InputButton.Right && Input.GetKey(KeyCode.LeftShift))
            {
                ChangeAmount(-5);
            }
            else if (eventData.button == PointerEventData.InputButton.Right && Input.GetKey(KeyCode.LeftControl))
            {
                ChangeAmount(-25);
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                ChangeAmount(-1);
            }

        }
        
        private void ChangeAmount(int amount)
        {
            // The sign selects the call: positive amounts are added, and negative amounts are
            // taken as their absolute value.
            if (amount > 0)
            {
                _shipResourcesHolder.AddResource(_resourceType, amount);
            }
            else
            {
                _shipResourcesHolder.TakeResource(_resourceType, -amount);
            }
        }
    }
}
