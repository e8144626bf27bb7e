/*
 * Displays one resource as an icon, a name and an amount label. The entry drops to half opacity
 * and hides its amount box when the amount is zero or below. Init stores the resource and sets the
 * icon and tint. It then subscribes ChangeAmount to the amount property, so the label and dimming
 * follow every change. Hide and Show only toggle the visuals object, and subclasses can extend
 * Hide.
 */
using ShipResources;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources
{
    public class ResourceGUI : MonoBehaviour
    {
        [SerializeField] protected GameObject _visuals;
        [SerializeField] protected TextMeshProUGUI _amount;
        [SerializeField] protected TextMeshProUGUI _name;
        [SerializeField] protected Image _iconImage;
        [SerializeField] private RectTransform _amountRect;
        [SerializeField] private CanvasGroup _canvasGroup;

        protected Resource _resource;

        public Resource Resource => _resource;

        public void Init(Resource resource)
        {
            // The name label is optional; a missing reference fails Unity's object truth test and
            // is skipped.
            if(_name)
                _name.text = resource.ResourceOptions.Name;
            
            _resource = resource;

            _iconImage.sprite = resource.ResourceOptions.Sprite;
            _canvasGroup.alpha = resource.Amount.Value > 0 ? 1f : 0.5f;
            _amountRect.gameObject.SetActive(_resource.Amount.Value > 0);
            // A UniRx ReactiveProperty emits its current value on subscribe, so ChangeAmount runs
            // at once and fills the amount text. AddTo ends the subscription when this component
            // is destroyed.
            _resource.Amount.Subscribe((t) => ChangeAmount()).AddTo(this);

            // Resources tagged Items keep their sprite colours; all others are tinted black.
            _iconImage.color = _resource.ResourceOptions.Tags.Contains(ResourceTags.Items) ? Color.white : Color.black;


        }

        protected void ChangeAmount()
        {
            _amount.text = _resource.Amount.Value.ToString();
            _canvasGroup.alpha = _resource.Amount.Value > 0 ? 1f : 0.5f;
            _amountRect.gameObject.SetActive(_resource.Amount.Value > 0);
        }
        
        public virtual void Hide()
        {
            _visuals.SetActive(false);
        }

        public void Show()
        {
            _visuals.SetActive(true);
        }
    }
}
