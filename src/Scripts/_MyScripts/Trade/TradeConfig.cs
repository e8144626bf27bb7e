/*
 * Abstract ScriptableObject that holds a list of starting resources; each subclass decides how
 * CreateTradeData turns them into TradeData.
 */
using System.Collections.Generic;
using GameSetup;
using ShipResources;
using UnityEngine;

namespace Trade
{
    public abstract class TradeConfig : ScriptableObject
    {
        [SerializeField] protected List<ResourceInSet> _resources;
        public List<ResourceInSet> Resources => _resources;

        public abstract TradeData CreateTradeData();
    }
}
