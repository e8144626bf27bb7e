/*
 * Filter button for the resources screen: clicking it asks ShipResourcesGUI to filter by this
 * button's tag, and each change of the screen's CurrentFilterTag restyles the button as active or
 * inactive. The button keeps no filter state of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace ShipResources
{
    public class ResourceFilter : MonoBehaviour
    {
        [SerializeField] private ShipResourcesGUI _shipResourcesGUI;
        [SerializeField] private ResourceTags _resourceTag;
        [SerializeField] private Color _defaultTextColor = Color.white;
        
        [SerializeField] private TextMeshProUGUI _labelText;
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _activeSprite;
        [SerializeField] private Sprite _inactiveSprite;
        [SerializeField] private Color _activeTextColor;
        
        
        private void Awake()
        {
            // ReactiveProperty pushes its current value on subscribe, so the button is styled at
            // startup as well; AddTo ends the subscription when this object is destroyed.
            _shipResourcesGUI.CurrentFilterTag.Subscribe(t =>
            {
                Highlight();
            }).AddTo(this);
        }

        public void OnClick()
        {
            _shipResourcesGUI.FilterBy(_resourceTag);
        }

        private void Highlight()
        {
            if (_shipResourcesGUI.CurrentFilterTag.Value != _resourceTag)
            {
                _image.sprite = _inactiveSprite;
                _labelText.color = _defaultTextColor;
            }
            else
            {
                _image.sprite = _activeSprite;
                _labelText.color = _activeTextColor;
            }
        }
    }
}
