/*
 * Keeps trade data per port marker index and fills item prices from the scene's Resourcer price
 * collection.
 */
using System.Collections.Generic;
using UnityEngine;
using World;

namespace Trade
{
    public class TradePortsRegistry : MonoBehaviour
    {
        private Dictionary<int, TradeConfig_Ship> _tradeConfigs = new Dictionary<int, TradeConfig_Ship>();
        private Dictionary<int, TradeData> _tradeDatas = new Dictionary<int, TradeData>();

        private WorldInitializer _worldInitializer;

        private void Awake()
        {
            _worldInitializer = FindObjectOfType<WorldInitializer>();
        }

        public TradeData GetTradePortData(int markerIndex)
        {
            // The dictionary indexer throws KeyNotFoundException for an index with no stored data.
            return _tradeDatas[markerIndex];
        }

        public TradeData FillPricesInTradeData(TradeData tradeData)
        {
            // Looks Resourcer up in the scene on every call; the same TradeData instance is
            // changed in place and returned.
            var prices = FindObjectOfType<Data.Resourcer>().PricesCollection;
            for (int i = 0; i < tradeData.TradeItems.Count; i++)
            {
                tradeData.TradeItems[i].SetPrice(prices.GetPrice(tradeData.TradeItems[i].Type));
            }

            return tradeData;
        }
    }
}
