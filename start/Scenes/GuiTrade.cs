using Trade;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    // The trading screen: the ship's and the trader's goods, the deal's two sides and its balance, the crew tab's hire
    // button; an item's button moves it into or out of the deal.
    internal sealed partial class GuiBuilder
    {
        private void BuildTrade()
        {
            var item = Gui.Prefab<GUITradeItem>("GUITradeItem", false);
            item.Add<GuiCalls>();
            item.Add<GuiTradeItemName>();
            Gui.Button("TradeItemButton", item.transform).OnClick(item, nameof(GUITradeItem.OnButtonClick));
            Gui.Fill(item);

            var book = Gui.Screen<TradeBook>("TradeBook", _root, false);
            var t = book.transform;
            Button cancel = Gui.Button("CancelDealButton", t, "Cancel deal").OnClick(book, nameof(TradeBook.CancelDeal));
            Gui.Button("MakeDealButton", t, "Make deal").OnClick(book, nameof(TradeBook.MakeDeal));
            Gui.Button("GoodsTabButton", t, "Goods").OnClick(book, nameof(TradeBook.ShowGoodsTab));
            Gui.Button("CrewTabButton", t, "Crew").OnClick(book, nameof(TradeBook.ShowCrewTab));
            Button hire = Gui.Button("HireButton", t, "Hire").OnClick(book, nameof(TradeBook.HireSailor));
            Close(book, "CloseTradeButton");
            book.Set("_guiTradeItemPrefab", item).Set("_cancelDealButton", cancel.gameObject).Set("_hireButton", hire);
            Gui.Fill(book);
        }
    }

    // Names each item of the trading screen after its goods ("Water"), so that the player can click one by name.
    public class GuiTradeItemName : MonoBehaviour
    {
        private void Start() => name = GetComponent<GUITradeItem>().TradeItem.Type.ToString();
    }
}
