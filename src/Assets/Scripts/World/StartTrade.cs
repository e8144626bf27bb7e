/*
 * An interaction action, creatable from the asset menu, that only carries a ship trade
 * configuration exposed read-only.
 */
namespace World
{
    using Trade;
    using UnityEngine;

    [CreateAssetMenu(menuName = "InteractZoneActions/Create trade action")]
    public class StartTrade : InteractZoneAction
    {
        [SerializeField] private TradeConfig_Ship _tradeConfig;

        public TradeConfig_Ship TradeConfig => _tradeConfig;
    }
}
