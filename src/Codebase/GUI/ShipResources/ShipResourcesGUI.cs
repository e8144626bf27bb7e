/*
 * Screen listing the ship's stored resources as one row per Resource, with a gold label and a
 * capacity bar. Init must be called with a ShipResourcesHolder first: it builds the rows, binds
 * gold, capacity and occupied space to the labels, then applies the current filter. FilterBy
 * writes CurrentFilterTag, which ResourceFilter buttons observe to restyle themselves, then
 * reorders and shows rows. Show and Hide also raise static events so other code can react to the
 * screen opening or closing.
 */
using System;
using System.Collections.Generic;
using GameResources;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ShipResources
{
    public class ShipResourcesGUI : ScreenGUI
    {
        [SerializeField] private Transform _resourcesHolder;
        [SerializeField] private GameObject _resourcePrefab;
        [SerializeField] private TextMeshProUGUI _capacity;
        [SerializeField] private Image _capacitySlider;
        [SerializeField] private TextMeshProUGUI _goldAmount;
        [SerializeField, Tooltip("Change amount by clicking on item image with control or shift pressed")] 
        private bool _enableDebugAmountChangeOnClick = true;

        /// <summary>
        /// Starts at None, which means no tag filter; ResourceFilter components subscribe to it.
        /// </summary>
        public UniRx.ReactiveProperty<ResourceTags> CurrentFilterTag { get; private set; } = new UniRx.ReactiveProperty<ResourceTags>(ResourceTags.None);
        private bool _showAll;
        private bool _goalCompleted_openResources;

        private List<ResourceElementGUI> _allElements = new List<ResourceElementGUI>();        
        
        public static event Action OnShown = delegate { };
        public static event Action OnHidden = delegate { };
        
        public ShipResourcesHolder ShipResourcesHolder { get; private set; }
        public bool ShowAll => _showAll;
        public void Init(ShipResourcesHolder shipResourcesHolder)
        {
            // Clears rows left under the holder transform before building new ones from the
            // holder's resource dictionary.
            _resourcesHolder.DestroyChildren();
            ShipResourcesHolder = shipResourcesHolder;

            //Init resources amount
            foreach (var r in shipResourcesHolder.AvailableResources)
            {
                InitResourceGUI(r.Value);
                if (r.Key == Interactables.InteractableObjectID.Gold)
                {
                    // Only gold drives the separate gold label, and the subscription fires at once
                    // with the current amount.
                    r.Value.Amount.Subscribe(OnGoldAmountChanged).AddTo(this);
                }
            }

            shipResourcesHolder.Capacity.Subscribe(t =>
            {
                UpdateAvailableSpace();
            }).AddTo(this);
            
            shipResourcesHolder.OccupiedSpace.Subscribe(t =>
            {
                UpdateAvailableSpace();
            }).AddTo(this);
            
            FilterBy(CurrentFilterTag.Value);
        }

        private void OnGoldAmountChanged(int v)
        {
            _goldAmount.text = $"{v}";
        }

        private void InitResourceGUI(Resource resource)
        {
            var go = Instantiate(_resourcePrefab, _resourcesHolder);
            
            var resourceGui = go.GetComponent<ResourceElementGUI>();
            resourceGui.Init(resource, this);
            _allElements.Add(resourceGui);

            if (_enableDebugAmountChangeOnClick)
            {
                // Optional helper that lets a right-click change this row's resource amount
                // directly on the holder.
                go.AddComponent<TestChangeAmountWithClick>().Init(ShipResourcesHolder, resource.InteractableObjectType);
            }
        }

        public void FilterBy(ResourceTags tag)
        {
            CurrentFilterTag.Value = tag;
            foreach (var e in _allElements)
            {
                e.Hide();
            }
            // Rows are sorted by descending amount and each sibling index is set to match, so the
            // layout lists the largest stocks first: amounts 3, 40, 0 become 40, 3, 0.
            _allElements.Sort((a, b) => b.Resource.Amount.Value.CompareTo(a.Resource.Amount.Value));;
            for (var i = 0; i < _allElements.Count; i++)
            {
                var playerResourceElementGUI = _allElements[i];
                playerResourceElementGUI.transform.SetSiblingIndex(i);
                // With no tag every row is shown; otherwise only rows whose options carry the tag,
                // the rest staying hidden from the loop above.
                if (tag == ResourceTags.None)
                {
                    playerResourceElementGUI.Show(_showAll);
                    continue;
                }
                
                if (playerResourceElementGUI.Resource.ResourceOptions.Tags.Contains(tag))
                {
                    playerResourceElementGUI.Show(_showAll);
                }
            }
            
            // Forces the layout to rebuild now so the new order is visible in the same frame.
            Canvas.ForceUpdateCanvases();
        }
        
        public void ToggleShowAll()
        {
        }
        
        private void UpdateAvailableSpace()
        {
            // Fill is raw weight over capacity, while the label divides both by
            // ResourcesWeightDivider and rounds the weight up: weight 1250, capacity 5000 and
            // divider 100 give fill 0.25 and text 13/50.
            _capacitySlider.fillAmount = (float) ShipResourcesHolder.ResourcesWeight / ShipResourcesHolder.Capacity.Value;
            _capacity.text = $"{Mathf.CeilToInt(ShipResourcesHolder.ResourcesWeight / ShipResourcesHolder.ResourcesWeightDivider)}/{ShipResourcesHolder.Capacity.Value / ShipResourcesHolder.ResourcesWeightDivider}";
        }

        public override void Show()
        {
            base.Show();
            OnShown.Invoke();
        }
        
        public override void Hide()
        {
            base.Hide();
            OnHidden.Invoke();
        }
    }
}
