/*
 * A ScriptableObject price table for resource types, edited in the Inspector.
 */
using System.Collections.Generic;
using Interactables;
using UnityEngine;

namespace Trade
{
    [CreateAssetMenu(menuName = "SO/PricesCollection")]
    public class PricesCollection : ScriptableObject
    {
        [SerializeField] List<ResourcePrice> _resourcesPrices = new List<ResourcePrice>();

        public int DefaultPrice = 1000;

        /// <summary>
        /// A linear search that returns the price of the first matching entry, so later duplicates
        /// are ignored; types that are not listed get DefaultPrice.
        /// </summary>
        public int GetPrice(InteractableObjectID type)
        {
            for(var i = 0; i < _resourcesPrices.Count; i++)
            {
                if(type == _resourcesPrices[i].ResourceType)
                {
                    return _resourcesPrices[i].Price;
                }
            }

            return DefaultPrice;
        }
    }

    [System.Serializable]
    public class ResourcePrice
    {
        [SerializeField] InteractableObjectID _resourceType;
        [SerializeField] int _price;

        public InteractableObjectID ResourceType => _resourceType;
        public int Price => _price;
    }
}
