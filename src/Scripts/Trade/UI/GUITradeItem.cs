/*
 * One row in a trade book view. It shows an item's name, price and live amount. Its button moves
 * units into or out of the deal, depending on whether the row lists owned goods or the deal's
 * contents.
 */
using UniRx;
using UnityEngine;
using TMPro;

namespace Trade
{
    public class GUITradeItem : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI _name;
        [SerializeField] protected TextMeshProUGUI _price;
        [SerializeField] protected TextMeshProUGUI _currentCountText;
        [SerializeField] protected TextMeshProUGUI _buttonLabel;

        [SerializeField] GameObject _priceRoot;

        private TradeBook _tradeBook;
        public TradeItem TradeItem { get; private set; }

        private TradeBookSide _tradeBookSide;
        private TradeItemState _tradeItemState;

        public void Init(TradeBook tradeBook, TradeItem item, TradeBookSide side,  TradeItemState state)
        {
            _tradeBook = tradeBook;
            TradeItem = item;
            _tradeBookSide = side;
            _tradeItemState = state;

            _name.text = item.Type.ToString();

            // The price is shown only for owned goods; in-deal rows hide the whole price root.
            if(state == TradeItemState.Owner)
            {
                _price.text = item.Price.ToString();
            }

            _priceRoot.SetActive(state == TradeItemState.Owner);

            item.Amount.Subscribe(x => { _currentCountText.text = x.ToString(); }).AddTo(this);

            // In-deal rows read "Remove"; owned rows read "Sell" on the ship side and "Buy"
            // otherwise.
            string txt = _tradeItemState == TradeItemState.InDeal ? "Remove" : side == TradeBookSide.Ship ? "Sell" : "Buy";
            _buttonLabel.text = txt;
        }

        public void OnButtonClick()
        {
            // Shift gives 5, Ctrl gives 10, and both together give the full amount. The result is
            // then capped at the amount, so Shift with 3 left moves 3.
            var operationCount = 1;

            if (Input.GetKey(KeyCode.LeftShift))
            {
                operationCount *= 5;
            }

            if (Input.GetKey(KeyCode.LeftControl))
            {
                operationCount *= 10;
            }

            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                operationCount = TradeItem.Amount.Value;
            }

            operationCount = Mathf.Min(operationCount, TradeItem.Amount.Value);

            if (_tradeItemState == TradeItemState.Owner)
            {
                _tradeBook.AddItemToDeal(TradeItem, _tradeBookSide, operationCount);
            }

            if (_tradeItemState == TradeItemState.InDeal)
            {
                _tradeBook.RemoveItemFromDeal(TradeItem, _tradeBookSide, operationCount, true);
            }
        }  
    }
}
