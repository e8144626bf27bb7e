/*
 * Extends the shared resource icon into a filterable list entry that refreshes its tooltip and may
 * reveal itself whenever the resource amount changes. Init must run first. It sets up the base
 * display, stores the owning panel, and subscribes so that each amount emission calls Appear.
 * Appear reads the panel's current filter tag and show-all flag. The _shown flag and the layout
 * element are kept in step, so hidden entries take no space in the layout.
 */
using ShipResources;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources
{
    public class ResourceElementGUI : ResourceGUI
    {
        [SerializeField] private LayoutElement _layoutElement;
        private ShipResourcesGUI _shipResourcesGUI;
        /// <summary>
        /// Once set, Appear skips the filter check on later amount changes; only Hide clears it.
        /// </summary>
        private bool _shown;
        [SerializeField] private Tooltip _tooltip;
        
        public void Init(Resource resource, ShipResourcesGUI shipResourcesGUI)
        {
            Init(resource);
            // Must be stored before the subscription below, because the property emits at once and
            // Appear reads the panel.
            _shipResourcesGUI = shipResourcesGUI;
            _resource.Amount.Subscribe((t) => Appear()).AddTo(this);
        }

        private void UpdateTooltip()
        {
            _tooltip.TooltipData.Header = _resource.ResourceOptions.Name;
            // The storage figure is read from the panel's holder by this resource's type, not from
            // _resource.Amount.
            string amountOfResource = $"{_shipResourcesGUI.ShipResourcesHolder.AvailableResources[_resource.InteractableObjectType].Amount.Value} units in storage";
            _tooltip.TooltipData.Body = _resource.ResourceOptions.Description;
            _tooltip.TooltipData.LyricalText = amountOfResource;
        }

        private void Appear()
        {
            UpdateTooltip();
            
            if(_shown) return;
            
            // An entry passes when its tags include the filter tag or the filter is None. Show
            // then still needs show-all or an amount above zero.
            if(_resource.ResourceOptions.Tags.Contains(_shipResourcesGUI.CurrentFilterTag.Value) || _shipResourcesGUI.CurrentFilterTag.Value == ResourceTags.None)
            {
                Show(_shipResourcesGUI.ShowAll);
                Canvas.ForceUpdateCanvases();
            }
        }

        public override void Hide()
        {
            base.Hide();
            // Taking hidden entries out of the layout means they leave no gap in the group.
            _layoutElement.ignoreLayout = true;
            _shown = false;
        }

        public void Show(bool showAll)
        {
            if (showAll || _resource.Amount.Value > 0)
            {
                Show();
                _layoutElement.ignoreLayout = false;
                _shown = true;
            }
        }
    }
}
