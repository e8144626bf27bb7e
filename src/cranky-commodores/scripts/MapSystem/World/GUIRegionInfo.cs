/*
 * Side panel for a region: shows its name, one entry per region feature, and a travel button whose
 * visibility and interactability follow the current region, the combat state and the travel state.
 * Init stores the TravelSystem and subscribes to its IsTravelling property so the button refreshes
 * when travelling changes. AddTo ties that subscription to this object's lifetime.
 */
using System;
using Combat.Naval;
using AlvaNex;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using World;
using Object = UnityEngine.Object;

namespace WorldMap {
    public class GUIRegionInfo : MonoBehaviour {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private TextMeshProUGUI _regionName;
        [SerializeField]
        private Button _travelButton;
        [SerializeField]
        private Tooltip _travelButtonTooltip;

        [SerializeField]
        private Transform _featuresHolder;
        [SerializeField]
        private GameObject _featureEntryPrefab;

        private Action _onClick;
        private ScenarioRegionWrapper _regionWrapper;
        private TravelSystem _travelSystem;

        public void Init(Action onClick, TravelSystem travelSystem) {
            _onClick = onClick;
            _travelSystem = travelSystem;
            _travelSystem.IsTravelling.Subscribe(x => {
                UpdateTravelAvailabilityState(travelSystem.CurrentRegionID.Value);
            }).AddTo(this);
        }

        public void SetInfo(ScenarioRegionWrapper regionWrapper) {
            // Selecting the same wrapper again skips the rebuild, so feature entries are not
            // destroyed and respawned.
            if (regionWrapper == _regionWrapper) return;
            _regionWrapper = regionWrapper;
            
            _regionName.text = regionWrapper.Name;
            
            SpawnFeatures();
        }

        public void UpdateTravelAvailabilityState(ScenarioRegionID currentRegionID) {
            bool isRegionCurrent = _regionWrapper.ScenarioRegionID == currentRegionID;
            bool isInCombat = CombatHandler.IsInCombat.Value;
            // Example: another region, no combat and no travel give an active, clickable button;
            // the current region hides the button entirely.
            bool isTravelEnabled = !isRegionCurrent && !isInCombat && !_travelSystem.IsTravelling.Value;
            
            _travelButton.gameObject.SetActive(!isRegionCurrent);
            _travelButton.interactable = isTravelEnabled;
            // The tooltip is enabled only during combat, whatever the travel state.
            _travelButtonTooltip.enabled = isInCombat;
        }

        public void OnTravelClick() {
            _onClick();
        }

        private void SpawnFeatures() {
            if (_regionWrapper == null) return;
            // Old entries are cleared first so features of a previously shown region do not pile
            // up.
            _featuresHolder.DestroyChildren();
            foreach (RegionFeature regionFeature in _regionWrapper.RegionPreset.Features) {
                GameObject featureEntry = Instantiate(_featureEntryPrefab, _featuresHolder);
                
                // Each lookup takes the first matching component in the entry's hierarchy, its
                // root included, so the prefab's layout decides which Image receives the icon.
                Tooltip tooltip = featureEntry.GetComponentInChildren<Tooltip>();
                TextMeshProUGUI text = featureEntry.GetComponentInChildren<TextMeshProUGUI>();
                Image icon = featureEntry.GetComponentInChildren<Image>();

                text.text = regionFeature.DisplayName;
                tooltip.TooltipData = regionFeature.TooltipData;
                icon.sprite = regionFeature.FeatureIcon;
            }
        }
    }
}
