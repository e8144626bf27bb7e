/*
 * One stack of a tradeable type with a price and a reactive amount, so subscribers see quantity
 * changes. Sailor types go into the Crew filter and all other types into Goods.
 */
using Interactables;
using UniRx;

namespace Trade
{
    public class TradeItem
    {
        public InteractableObjectID Type { get; private set; }
        public TradeFilter TradeFilter { get; private set; }
        public int Price { get; private set; }
        public ReactiveProperty<int> Amount { get; private set; } = new();

        public TradeItem(InteractableObjectID type, int quantity, int price = 0)
        {
            Type = type;
            Amount.Value = quantity;
            
            SetPrice(price);

            TradeFilter = type == InteractableObjectID.SailorAsInteractable ? TradeFilter.Crew : TradeFilter.Goods;
        }

        public void SetPrice(int v)
        {
            Price = v;
        }

        /// <summary>
        /// Takes a signed change; negative values subtract.
        /// </summary>
        public void ModifyQuantity(int v)
        {
            Amount.Value += v;
        }
    }
}
