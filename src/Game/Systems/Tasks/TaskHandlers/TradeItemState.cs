/*
 * Declares three two-valued trade enums: item state, book side and filter.
 */
namespace Trade
{
    public enum TradeItemState
    {
        Owner,
        InDeal
    }

    public enum TradeBookSide
    { 
        Ship, Trader
    }

    public enum TradeFilter
    { 
        Goods, Crew
    }
    
}
