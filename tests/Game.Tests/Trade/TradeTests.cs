using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.Tests.Saves;
using GameSetup;
using Interactables;
using ShipResources;
using Trade;
using UnityEngine;
using Start;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Trade
{
    public class TradeTests
    {
        /// <summary>
        /// The field names go in as strings, so the compiler does not check them against
        /// ResourceInSet.
        /// </summary>
        private static ResourceInSet Goods(InteractableObjectID id, int amount) =>
            new ResourceInSet().Set("_resourceID", id).Set("_amount", amount);

        /// <summary>
        /// First throws when the side shows no entry of that type, so clicking goods a side lacks
        /// fails the test.
        /// </summary>
        private static void Click(TradeBook book, string side, InteractableObjectID type) =>
            book.transform.Find(side).GetComponentsInChildren<GUITradeItem>().First(i => i.TradeItem.Type == type).OnButtonClick();

        // The trader's data from its TradeConfig_Ship priced from the PricesCollection, the ship's own: buying two kinds of
        // goods moves them and the gold, selling the reverse, a deal the ship can't pay is refused, hiring moves a sailor.
        [Fact]
        public void TradeBookBuysSellsRefusesAndHires()
        {
            using var runs = new HostRuns();
            runs.Boot();
            runs.NewGameUpToBegin();
            runs.Begin();

            var config = ScriptableObject.CreateInstance<TradeConfig_Ship>().Set("_resources", new List<ResourceInSet>
                { Goods(InteractableObjectID.Water, 10), Goods(InteractableObjectID.Rum, 5), Goods(InteractableObjectID.SailorAsInteractable, 2) });
            var registry = Object.FindObjectOfType<TradePortsRegistry>();
            TradeData trader = registry.FillPricesInTradeData(config.CreateTradeData());
            // The ship starts with 4 planks, no sailor and 100 gold; every sum below starts from
            // these.
            TradeData ship = registry.FillPricesInTradeData(new TradeData(new[]
                { Goods(InteractableObjectID.Plank, 4), Goods(InteractableObjectID.SailorAsInteractable, 0) }, 100));
            // Prices follow the config's order: water 2, rum 15, a sailor 20.
            Assert.Equal(new[] { 2, 15, 20 }, trader.TradeItems.Select(i => i.Price));

            var book = Object.FindObjectOfType<TradeBook>(true);
            book.OnShipStartTrade(trader, ship);
            Click(book, "TraderAvailableItemsRoot", InteractableObjectID.Water);
            Click(book, "TraderAvailableItemsRoot", InteractableObjectID.Rum);
            runs.Do("click MakeDealButton");
            // One water and one rum: 100 - 2 - 15 = 83 gold left.
            Assert.Equal(100 - 2 - 15, ship.Money.Value);
            var scores = (ScoreItemMapped[])typeof(ScoreData).GetField("_scoreItemsMapped", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Object.FindObjectOfType<ScoreData>());
            // Two kinds bought in one deal count once here.
            Assert.Equal(1, scores.Single(s => s.ScoreItemData.Type == ScoreItemData.ItemType.ItemsBoughtFromTrader).ScoreValue);
            Assert.Equal(new[] { 1, 1 }, new[] { InteractableObjectID.Water, InteractableObjectID.Rum }
                .Select(t => ship.TradeItems.Single(i => i.Type == t).Amount.Value));

            Click(book, "ShipAvailableItemsRoot", InteractableObjectID.Plank);
            runs.Do("click MakeDealButton");
            // One plank sells for 10: 83 + 10 = 93.
            Assert.Equal(83 + 10, ship.Money.Value);
            Assert.Equal(3, ship.TradeItems.Single(i => i.Type == InteractableObjectID.Plank).Amount.Value);
            // The trader had no planks, so the sold one makes a new entry on its side.
            Assert.Equal(1, trader.TradeItems.Single(i => i.Type == InteractableObjectID.Plank).Amount.Value);

            for (int i = 0; i < 5; i++)
                Click(book, "TraderAvailableItemsRoot", InteractableObjectID.Water);
            // Five waters cost 10; 93 - 90 leaves 3, too little, so the deal is refused and
            // nothing moves.
            ship.ModifyMoney(-90);
            runs.Do("click MakeDealButton");
            Assert.Equal(3, ship.Money.Value);
            Assert.Equal(1, ship.TradeItems.Single(i => i.Type == InteractableObjectID.Water).Amount.Value);
            runs.Do("click CancelDealButton");
            // Cancel puts the five picked waters back: 10 less the 1 bought is 9.
            Assert.Equal(9, trader.TradeItems.Single(i => i.Type == InteractableObjectID.Water).Amount.Value);

            ship.ModifyMoney(100);
            runs.Do("click CrewTabButton", "click HireButton");
            Assert.Equal(1, ship.TradeItems.Single(i => i.Type == InteractableObjectID.SailorAsInteractable).Amount.Value);
            // 3 + 100 - 20 for the first sailor.
            Assert.Equal(83, ship.Money.Value);
            // The trader's second sailor; with none left the hire button is off and a third click hires nobody.
            runs.Do("click HireButton", "click HireButton");
            Assert.Equal(2, ship.TradeItems.Single(i => i.Type == InteractableObjectID.SailorAsInteractable).Amount.Value);
            // 83 - 20; the third click took nothing.
            Assert.Equal(63, ship.Money.Value);

            // The rum sold whole, bought back and sold whole again: no entry of it stays on the ship's side.
            runs.Do("click GoodsTabButton");
            // The ship holds the 1 rum from the first deal, so each of the three deals moves
            // exactly that one.
            foreach (string side in new[] { "ShipAvailableItemsRoot", "TraderAvailableItemsRoot", "ShipAvailableItemsRoot" })
            {
                Click(book, side, InteractableObjectID.Rum);
                runs.Do("click MakeDealButton");
            }
            Assert.DoesNotContain(book.transform.Find("ShipAvailableItemsRoot").GetComponentsInChildren<GUITradeItem>(), i => i.TradeItem.Type == InteractableObjectID.Rum);
            Assert.Empty(runs.Problems);
        }

        // From the start: sailing to the trader's ship in the first region, its interact zone's StartTrade opens the trade with
        // the ship's cargo and gold; a deal that buys water and rum moves them into the real cargo and the gold out of it.
        [Fact]
        public void MeetingTheTraderShipOpensTheTradeAndADealMovesGoodsAndGoldIntoTheCargo()
        {
            using var runs = new HostRuns();
            runs.Boot();
            runs.NewGameUpToBegin();
            runs.Begin();
            var cargo = Object.FindObjectOfType<Ship.PlayerShipRefs>().Get<ShipResourcesHolder>();
            int Amount(InteractableObjectID id) => cargo.GetAmountOfResource(id);
            // Gold is read from the cargo too: the balance on screen and the deal below are
            // checked against it.
            var before = new[] { Amount(InteractableObjectID.Water), Amount(InteractableObjectID.Rum), Amount(InteractableObjectID.Gold) };

            runs.Do("click SpeedX3Button", "key W", "key W", "key W", "wait 30", "hold A 100", "wait 630", "key S", "key S", "key S", "wait 60",
                "click MarkerSpot_1/InteractPanel/InteractButton");
            Assert.Contains($"ShipBalanceText: {before[2]}", runs.Screen());
            Assert.Contains("TraderBalanceText: 2000", runs.Screen());

            runs.Do("click TraderAvailableItemsRoot/Water/TradeItemButton", "click TraderAvailableItemsRoot/Rum/TradeItemButton", "click MakeDealButton");
            // Prices as in the trader's config above: water 2, rum 15.
            Assert.Equal(new[] { before[0] + 1, before[1] + 1, before[2] - 2 - 15 },
                new[] { Amount(InteractableObjectID.Water), Amount(InteractableObjectID.Rum), Amount(InteractableObjectID.Gold) });
            Assert.Empty(runs.Problems);
        }
    }
}
