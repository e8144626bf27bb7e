/*
 * Init finds this resource type's reactive amount in the ship's holder and subscribes, so the
 * cargo shows the current value at once and follows each change until this object is destroyed.
 * Objects are switched on from the start of the array. A missing type is logged and the objects
 * are left as they are.
 */
using Interactables;
using UniRx;
using UnityEngine;

namespace ShipResources
{
    /// <summary>
    /// Shows on deck as many cargo objects as the ship holds of a resource.
    /// </summary>
    public class ShipResourceVisualiser : MonoBehaviour
    {
        [SerializeField] private InteractableObjectID _resourceType;
        [SerializeField] private int _amountPerObject = 10;
        [SerializeField] private GameObject[] _cargoObjects = new GameObject[0];

        public void Init(ShipResourcesHolder shipResourcesHolder)
        {
            if (!shipResourcesHolder.AllResourcesAmount.TryGetValue(_resourceType, out ReactiveProperty<int> amount))
            {
                Debug.LogError($"No {_resourceType} in the ship resources for {name}");
                return;
            }

            amount.Subscribe(ShowAmount).AddTo(this);
        }

        private void ShowAmount(int amount)
        {
            // Rounded up: 25 at 10 per object shows 3 objects, and 0 shows none.
            int objectsCount = Mathf.CeilToInt((float) amount / _amountPerObject);

            for (int i = 0; i < _cargoObjects.Length; i++)
            {
                _cargoObjects[i].SetActive(i < objectsCount);
            }
        }
    }
}
