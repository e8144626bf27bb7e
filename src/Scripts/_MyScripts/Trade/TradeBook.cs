/*
 * Runs the trade screen between the player's ship and a trader. When ShipInteractor raises
 * OnShipStartTrade, both TradeData objects are stored, rows are rebuilt for the current tab and
 * the screen is shown. Adding an item to the deal moves that amount out of its owner's TradeItem
 * into a separate deal list, so the owner's amount drops at once. CancelDeal or RemoveItemFromDeal
 * puts it back. MakeDeal checks both purses against the running balance, moves money, transfers
 * the deal items to the other side's data and calls OnDeal on both. Hiding or switching tabs
 * cancels any open deal first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ship;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Trade
{
    public class TradeBook : ScreenGUI
    {
        /// <summary>
        /// Raised by MakeDeal when the trader side of the deal holds at least one item, that is
        /// when the ship takes goods from the trader.
        /// </summary>
        public static event Action OnBuyFromTrader = delegate { };

        [SerializeField] private GUITradeItem _guiTradeItemPrefab;

        [SerializeField] private RectTransform _shipAvailableItemsRoot;
        [SerializeField] private RectTransform _traderAvailableItemsRoot;
        [SerializeField] private RectTransform _shipDealItemsRoot;
        [SerializeField] private RectTransform _traderDealItemsRoot;
        [SerializeField] private TextMeshProUGUI _shipBalanceText;
        [SerializeField] private TextMeshProUGUI _traderBalanceText;
        [SerializeField] private TextMeshProUGUI _dealBalanceText;
        [SerializeField] private GameObject _cancelDealButton;
        [SerializeField] private RectTransform _goodsTab;
        [SerializeField] private RectTransform _crewTab;
        [SerializeField] private Button _hireButton;
        [SerializeField] private TextMeshProUGUI _shipCrewSizeText;
        [SerializeField] private TextMeshProUGUI _traderCrewSizeText;

        /// <summary>
        /// Deal items are separate TradeItem copies whose amounts are already taken out of the
        /// owners' items, with one entry per Type per side.
        /// </summary>
        private List<TradeItem> _shipItemsInDeal = new();
        private List<TradeItem> _traderItemsInDeal = new();

        /// <summary>
        /// Rows for items each side owns, rebuilt by ApplyDataToTab; the InDeal lists below hold
        /// the rows for the deal copies.
        /// </summary>
        private List<GUITradeItem> _currentShipGUITradeItems = new();
        private List<GUITradeItem> _currentTraderGUITradeItems = new();
        private List<GUITradeItem> _currentShipGUITradeItemsInDeal = new();
        private List<GUITradeItem> _currentTraderGUITradeItemsInDeal = new();

        /// <summary>
        /// Ship deal value minus trader deal value, so a positive value means the trader pays the
        /// ship; Awake binds it to _dealBalanceText.
        /// </summary>
        private ReactiveProperty<int> _currentDealBalance = new();


        private ShipInteractor _shipInteractor;

        private TradeData _currentShipData;
        private TradeData _currentTraderData;

        /// <summary>
        /// Picks which items ApplyDataToUI shows, and whether ApplyDataToTab builds goods rows or
        /// only refreshes the hire button.
        /// </summary>
        private TradeFilter _currentTradeFilter = TradeFilter.Goods;

        protected override void Awake()
        {
            base.Awake();

            _shipInteractor = FindObjectOfType<ShipInteractor>();
            // Unsubscribed in OnDestroy; a ShipInteractor must already exist in the scene when
            // this Awake runs.
            _shipInteractor.OnShipStartTrade += OnShipStartTrade;

            // AddTo(this) ties the subscription to this component, so it is disposed when the
            // screen object is destroyed.
            _currentDealBalance.Subscribe(x => _dealBalanceText.text = x.ToString()).AddTo(this);
        }

        private void OnDestroy()
        {
            _shipInteractor.OnShipStartTrade -= OnShipStartTrade;
        }

        public void OnShipStartTrade(TradeData traderData, TradeData shipData)
        {
            Debug.Log("Ship start trade");
            _currentTraderData = traderData;
            _currentShipData = shipData;

            // Both data fields must be assigned before this, because the rebuild reads them.
            ApplyDataToTab();

            Show();
        }

        private void ApplyDataToTab()
        {
            // The null check covers rows whose objects have already been destroyed.
            _currentShipGUITradeItems.ForEach(t => Destroy(t != null ? t.gameObject : null));
            _currentShipGUITradeItems.Clear();

            _currentTraderGUITradeItems.ForEach(t => Destroy(t != null ? t.gameObject : null));
            _currentTraderGUITradeItems.Clear();
            
            if (_currentTradeFilter == TradeFilter.Goods)
            {
                ApplyDataToUI(_currentShipData, TradeBookSide.Ship);
                ApplyDataToUI(_currentTraderData, TradeBookSide.Trader);
            }

            // The crew tab builds no rows here; it only refreshes whether hiring is possible.
            if (_currentTradeFilter == TradeFilter.Crew)
            {
                CheckHireButtonAvailability();
            }
        }

        /// <summary>
        /// Hires one sailor at once, outside the deal lists. The trader's sailor amount drops by
        /// one, the ship's rises by one, and the price moves from ship money to trader money.
        /// Example: price 50, ship 200 and trader 100 end as ship 150 and trader 150. Both OnDeal
        /// callbacks then run and the button is rechecked.
        /// </summary>
        public void HireSailor()
        {
            var sailorItemTrader = _currentTraderData.TradeItems.FirstOrDefault(t=>t.Type == Interactables.InteractableObjectID.SailorAsInteractable);
            sailorItemTrader.Amount.Value--;

            var sailorItemShip = _currentShipData.TradeItems.FirstOrDefault(t => t.Type == Interactables.InteractableObjectID.SailorAsInteractable);
            sailorItemShip.Amount.Value++;

            _currentShipData.ModifyMoney(-sailorItemTrader.Price);
            _currentTraderData.ModifyMoney(sailorItemTrader.Price);

            _currentShipData.OnDeal();
            _currentTraderData.OnDeal();
            
            CheckHireButtonAvailability();
        }

        private void CheckHireButtonAvailability()
        {
            var sailorItemTrader = _currentTraderData.TradeItems.FirstOrDefault(t => t.Type == Interactables.InteractableObjectID.SailorAsInteractable);
            // Enabled only when the trader has a sailor item with amount above zero and the ship
            // can pay its full price; at price 50 a ship holding exactly 50 may hire.
            _hireButton.interactable = sailorItemTrader != null && sailorItemTrader.Amount.Value > 0 && _currentShipData.Money.Value >= sailorItemTrader.Price;
        }

        private void ApplyDataToUI(TradeData data, TradeBookSide side)
        {
            // Shows the given side's items that match the current filter as Owner rows, then binds
            // that side's balance text to its Money.
            RectTransform itemsRoot = (side == TradeBookSide.Ship) ? _shipAvailableItemsRoot : _traderAvailableItemsRoot;
            
            for (int i = 0; i < data.TradeItems.Count; i++)
            {
                var tradeItem = data.TradeItems[i];
                if (tradeItem.TradeFilter != _currentTradeFilter) continue;
                CreateGUITradeItem(tradeItem, side, TradeItemState.Owner, (side == TradeBookSide.Ship) ? _currentShipGUITradeItems : _currentTraderGUITradeItems, itemsRoot);
            }

            TextMeshProUGUI balanceText = (side == TradeBookSide.Ship) ? _shipBalanceText : _traderBalanceText;
            if (balanceText != null)
            {
                // The subscription goes into the data's own Disposables list, which TradeData
                // disposes in its finalizer, rather than being tied to this screen.
                data.Money.Subscribe(x => balanceText.text = x.ToString()).AddTo(data.Disposables);
            }
        }

        /// <summary>
        /// Moves count units of an owner's item into the deal. The first add of a Type on a side
        /// creates a deal TradeItem with the owner's price and an InDeal row; later adds grow that
        /// copy. The owner's amount is reduced either way, then the balance is recomputed and the
        /// cancel button is shown.
        /// </summary>
        public void AddItemToDeal(TradeItem itemInData, TradeBookSide side, int count)
        {
            List<TradeItem> itemsInDeal = (side == TradeBookSide.Ship) ? _shipItemsInDeal : _traderItemsInDeal;
            TradeItem itemInDeal = itemsInDeal.FirstOrDefault(t => t.Type == itemInData.Type);
            if (itemInDeal == null)
            {
                itemInDeal = new TradeItem(itemInData.Type, count, itemInData.Price);
                itemsInDeal.Add(itemInDeal);
                
                CreateGUITradeItem(itemInDeal, side, TradeItemState.InDeal, (side == TradeBookSide.Ship) ? _currentShipGUITradeItemsInDeal : _currentTraderGUITradeItemsInDeal, (side == TradeBookSide.Ship) ? _shipDealItemsRoot : _traderDealItemsRoot);
            }
            else
            {
                itemInDeal.ModifyQuantity(count);
            }
            itemInData.ModifyQuantity(-count);
            
            RecalcCurrentDealBalance();

            _cancelDealButton.SetActive(true);
        }

        /// <summary>
        /// Spawns a row under root, passes it this screen, the item, the side and the state, and
        /// tracks it in the given list so it can later be found and destroyed.
        /// </summary>
        private void CreateGUITradeItem(TradeItem item, TradeBookSide side, TradeItemState state, List<GUITradeItem> guiTradeItems, RectTransform root)
        {
            GUITradeItem tradeItemPrefab = Instantiate(_guiTradeItemPrefab, root);
            tradeItemPrefab.Init(this, item, side, state);

            guiTradeItems.Add(tradeItemPrefab);
        }

        /// <summary>
        /// With returnToOwner, count units go back from the deal copy to the owner's item of the
        /// same Type. Whenever the copy reaches zero, it leaves the deal list and its InDeal row is
        /// destroyed. ApplyDealItems passes false after zeroing the copy itself, so only the
        /// removal part runs.
        /// </summary>
        public void RemoveItemFromDeal(TradeItem itemInDeal, TradeBookSide side, int count, bool returnToOwner = true)
        {
            if (returnToOwner)
            {
                (side == TradeBookSide.Ship ? _currentShipData : _currentTraderData).TradeItems.FirstOrDefault(t => t.Type == itemInDeal.Type)
                    .ModifyQuantity(count);
                
                itemInDeal.ModifyQuantity(-count);
            }
            
            if (itemInDeal.Amount.Value == 0)
            {
                (side == TradeBookSide.Ship ? _shipItemsInDeal : _traderItemsInDeal).Remove(itemInDeal);

                List<GUITradeItem> guiTradeItems = (side == TradeBookSide.Ship) ? _currentShipGUITradeItemsInDeal : _currentTraderGUITradeItemsInDeal;
                GUITradeItem item = guiTradeItems.First(t => t.TradeItem == itemInDeal);
                guiTradeItems.Remove(item);
                
                Destroy(item.gameObject);
            }
            
            RecalcCurrentDealBalance();

            // The cancel button stays visible while either side still has any item in the deal.
            _cancelDealButton.SetActive(_shipItemsInDeal.Count > 0 || _traderItemsInDeal.Count > 0);
        }

        /// <summary>
        /// Example: the ship offers 3 at price 10 (+30) and the trader offers 2 at price 20 (-40);
        /// the balance is -10, so the ship owes 10.
        /// </summary>
        private void RecalcCurrentDealBalance()
        {
            int balance = 0;
            for (int i = 0; i < _shipItemsInDeal.Count; i++)
            {
                balance += (_shipItemsInDeal[i].Price * _shipItemsInDeal[i].Amount.Value);
            }
            for (int i = 0; i < _traderItemsInDeal.Count; i++)
            {
                balance -= (_traderItemsInDeal[i].Price * _traderItemsInDeal[i].Amount.Value);
            }
            _currentDealBalance.Value = balance;
        }

        /// <summary>
        /// Refuses the deal without any change when the paying side lacks the money. A negative
        /// balance must not exceed ship money, and a positive one must not exceed trader money.
        /// Balance -10 with ship money 5 returns here.
        /// </summary>
        public void MakeDeal()
        {
            if (_currentDealBalance.Value < 0 && Mathf.Abs(_currentDealBalance.Value) > _currentShipData.Money.Value)
            {
                return;
            }
            
            if (_currentDealBalance.Value > 0 && Mathf.Abs(_currentDealBalance.Value) > _currentTraderData.Money.Value)
            {
                return;
            }
            
            // Adding the signed balance to the ship and subtracting it from the trader covers both
            // directions; -10 gives the ship -10 and the trader +10.
            _currentShipData.ModifyMoney(_currentDealBalance.Value);
            _currentTraderData.ModifyMoney(-_currentDealBalance.Value);
            
            // Checked before ApplyDealItems, which empties the trader's deal rows.
            if (_currentTraderGUITradeItemsInDeal.Count > 0)
            {
                OnBuyFromTrader.Invoke();
            }
            
            ApplyDealItems(TradeBookSide.Ship);
            ApplyDealItems(TradeBookSide.Trader);

            _currentShipData.OnDeal();
            _currentTraderData.OnDeal();
            
            // The deal lists are empty now, so this resets the balance to zero.
            RecalcCurrentDealBalance();
        }

        /// <summary>
        /// Transfers every deal item of fromSide into the other side's data and rows.
        /// </summary>
        private void ApplyDealItems(TradeBookSide fromSide)
        {
            TradeBookSide toSide = (fromSide == TradeBookSide.Ship) ? TradeBookSide.Trader : TradeBookSide.Ship;
            List<TradeItem> itemsInDeal = (fromSide == TradeBookSide.Ship) ? _shipItemsInDeal : _traderItemsInDeal;
            TradeData fromData = (fromSide == TradeBookSide.Ship) ? _currentShipData : _currentTraderData;
            TradeData toData = (fromSide == TradeBookSide.Ship) ? _currentTraderData : _currentShipData;
            List<GUITradeItem> fromGUI = (fromSide == TradeBookSide.Ship) ? _currentShipGUITradeItems : _currentTraderGUITradeItems;
            List<GUITradeItem> toGUI = (fromSide == TradeBookSide.Ship) ? _currentTraderGUITradeItems : _currentShipGUITradeItems;
            // Walks backward because RemoveItemFromDeal removes the current entry from
            // itemsInDeal.
            for (int j = itemsInDeal.Count - 1; j >= 0; j--)
            {
                var itemInDeal = itemsInDeal[j];
                var itemFrom = fromData.TradeItems.FirstOrDefault(t => t.Type == itemInDeal.Type);
                // An owner item at zero had all its units put in the deal, so the item and its row
                // are dropped from the source side.
                if (itemFrom.Amount.Value == 0)
                {
                    fromData.RemoveTradeItem(itemFrom);
                    GUITradeItem guiFrom = fromGUI.First(t=>t.TradeItem.Type == itemInDeal.Type);
                    fromGUI.Remove(guiFrom);
                    Destroy(guiFrom.gameObject);
                }

                var itemTo = toData.TradeItems.FirstOrDefault(t => t.Type == itemInDeal.Type);
                // When the receiving side lacks this Type, a new item with the deal amount and
                // price is added along with an Owner row; otherwise the amount is added to the
                // existing item.
                if (itemTo == null)
                {
                    var newItem = new TradeItem(itemInDeal.Type, itemInDeal.Amount.Value, itemInDeal.Price);
                    toData.AddTradeItem(newItem);
                    CreateGUITradeItem(newItem, toSide, TradeItemState.Owner, toGUI, toSide == TradeBookSide.Ship? _shipAvailableItemsRoot : _traderAvailableItemsRoot);
                }
                else
                {
                    itemTo.ModifyQuantity(itemInDeal.Amount.Value);
                }

                // Zeroing the copy first makes RemoveItemFromDeal, called with count 0 and no
                // return, remove the entry and its row.
                itemInDeal.ModifyQuantity(-itemInDeal.Amount.Value);
                RemoveItemFromDeal(itemInDeal, fromSide, itemInDeal.Amount.Value, false);
            }
        }

        /// <summary>
        /// Loops run backward because each call may remove the entry from the list being walked;
        /// every deal amount goes back to its owner.
        /// </summary>
        public void CancelDeal()
        {
            for (int i = _shipItemsInDeal.Count-1; i >= 0; i--)
            {
                RemoveItemFromDeal(_shipItemsInDeal[i], TradeBookSide.Ship, _shipItemsInDeal[i].Amount.Value);
            }
            
            for (int i = _traderItemsInDeal.Count-1; i >= 0; i--)
            {
                RemoveItemFromDeal(_traderItemsInDeal[i], TradeBookSide.Trader, _traderItemsInDeal[i].Amount.Value);
            }
        }

        public override void Hide()
        {
            // Cancelling first returns reserved amounts to the data objects before the references
            // to them are dropped.
            CancelDeal();

            _currentShipData = null;
            _currentTraderData = null;
            
            base.Hide();
        }

        public void ShowGoodsTab()
        {
            // The deal is cancelled so that items from the other filter are not left in it when
            // the tab changes.
            CancelDeal();

            _currentTradeFilter = TradeFilter.Goods;
            ApplyDataToTab();
            
            _crewTab.gameObject.SetActive(false);
            _goodsTab.gameObject.SetActive(true);
        }

        public void ShowCrewTab()
        {
            CancelDeal();

            _currentTradeFilter = TradeFilter.Crew;
            ApplyDataToTab();
            
            _goodsTab.gameObject.SetActive(false);
            _crewTab.gameObject.SetActive(true);

        }
    }
}
