/*
 * Ship trade config asset whose CreateTradeData builds new TradeData from the resource list, with
 * 2000 starting money.
 */
using GameSetup;
using ShipResources;
using UnityEngine;

namespace Trade
{
    [CreateAssetMenu(menuName = "SO/TradeConfig_Ship")]
    public class TradeConfig_Ship : TradeConfig
    {
        public override TradeData CreateTradeData()
        {
            TradeData data = new TradeData(_resources.ToArray(), 2000);
            return data;
        }
    }
}
