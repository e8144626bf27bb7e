/*
 * Holds the tradeable items and money of one trade party, and lets an owner react to completed
 * deals through OnDealCallback. TradeBook calls OnDeal after each deal or hire.
 */
using System;
using System.Collections.Generic;
using GameSetup;
using UniRx;

namespace Trade
{
    public class TradeData
    {
        public List<TradeItem> TradeItems { get; private set; }
        public ReactiveProperty<int> Money { get; private set; }
        public Action<TradeData> OnDealCallback { get; set; }

        public List<IDisposable> Disposables = new List<IDisposable>();

        public TradeData(ResourceInSet[] resourcesSet, int money)
        {
            TradeItems = new List<TradeItem>();

            for (int i = 0; i < resourcesSet.Length; i++)
            {
                // Every item starts at price 0; prices are set later through SetPrice.
                TradeItems.Add(new TradeItem(resourcesSet[i].ResourceID, resourcesSet[i].Amount, 0));
            }

            Money = new ReactiveProperty<int>(money);
        }

        /// <summary>
        /// Subscriptions stored in Disposables, such as TradeBook's balance text binding, are
        /// disposed only when the garbage collector finalizes this object.
        /// </summary>
        ~TradeData()
        {
            Disposables.ForEach(t=>t.Dispose());
            Disposables.Clear();
        }

        public void AddTradeItem(TradeItem item)
        {
            TradeItems.Add(item);
        }

        public void RemoveTradeItem(TradeItem item)
        {
            TradeItems.Remove(item);
        }

        public void ModifyMoney(int v)
        {
            Money.Value += v;
        }

        public void OnDeal()
        {
            OnDealCallback?.Invoke(this);
        }
    }

}
