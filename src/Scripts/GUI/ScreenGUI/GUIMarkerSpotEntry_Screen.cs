/*
 * Drives one on-screen marker for a marker spot: it places the marker, shows a distance label and
 * gates an interact button. Init ties the entry to its spot state container and to the Marines
 * workplace, whose assign and remove events recompute whether any worker is assigned. The
 * container's InteractIsPossible stream feeds UpdateInteractButtonState, and the owning screen
 * calls UpdateMarker every frame with a clamped screen position.
 */
using System;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Workplaces;
using World;

namespace GUIMarkerSpots
{
    public class GUIMarkerSpotEntry_Screen : MonoBehaviour
    {
        [SerializeField] private RectTransform _root;
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _distance;
        private RectTransform _canvasRect;
        [SerializeField] private CanvasGroup _markerCanvasGroup;
        [SerializeField] private CanvasGroup _interactPanelCanvasGroup;
        [SerializeField] private Button _interactButton;
        [SerializeField] private TextMeshProUGUI _interactButtonText;
        [SerializeField] private Tooltip _tooltip;
        private float _halfCanvasWidth;
        private float _nmFontSize;
        private Marines _marines;
        private bool _hasMarines;
        /// <summary>
        /// _needMarines is fixed in Init; when it is false, _hasMarines is forced to true, so
        /// worker assignment never blocks the button.
        /// </summary>
        private bool _needMarines;

        private static float _xPosToHideText = 0.5f;
        
        public static event Action OnPressInteractButton = () => { };
        
        public RectTransform Root => _root;

        public MarkerSpotStateContainer MarkerSpotStateContainer { get; private set; }

        public void Init(MarkerSpotStateContainer markerSpotStateContainer, Marines marines)
        {
            MarkerSpotStateContainer = markerSpotStateContainer;
            _marines = marines;
            // These handlers are subscribed here and removed in OnDestroy, so Init must run before
            // the entry is destroyed.
            _marines.OnWorkerAssignedToWorkplaceLocal += OnMarinesChanged;
            _marines.OnWorkerRemovedFromWorkplaceLocal += OnMarinesChanged;
            _needMarines = markerSpotStateContainer.WorldObjectMarker.WorldObjectParams.WorldObjectPrefab is
                               WorldObjectWithEncounterData v && v.EncountersData != null;
            _icon.sprite = MarkerSpotStateContainer.MarkerSpot.SpriteOnScreen;
            _icon.color = MarkerSpotStateContainer.MarkerSpot.BaseColor;
            _canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            _halfCanvasWidth = _canvasRect.sizeDelta.x * 0.5f;
            _nmFontSize = _distance.fontSize * 0.6666f;

            markerSpotStateContainer.InteractIsPossible
                .Subscribe(UpdateInteractButtonState)
                .AddTo(this);
            // Runs the worker check once so the button state is correct before any assignment
            // event fires; OnMarinesChanged ignores the null arguments.
            OnMarinesChanged(null, null);
        }

        private void OnDestroy()
        {
            _marines.OnWorkerAssignedToWorkplaceLocal -= OnMarinesChanged;
            _marines.OnWorkerRemovedFromWorkplaceLocal -= OnMarinesChanged;
        }

        public void UpdateMarker(Vector2 screenPos, bool showDistance)
        {
            _root.position = screenPos;
            _distance.text = $"{ConvertDistanceToNM(MarkerSpotStateContainer.LastDistanceToPlayer)} <size=16>mi</size>";
            _distance.enabled = showDistance;
            // Visibility is set again only when it differs from showDistance; a ForcedHidden spot
            // is then hidden right after, so it stays invisible at any angle.
            if (_markerCanvasGroup.IsVisible() != showDistance) _markerCanvasGroup.SetVisibility(showDistance, 1.0f);
            if (_markerCanvasGroup.IsVisible() && MarkerSpotStateContainer.MarkerSpot.ForcedHidden)
            {
                _markerCanvasGroup.SetVisibility(false, 1.0f);
            }
        }

        private string ConvertDistanceToNM(int metricDistance)
        {
            // Divides by 185.2 and keeps one decimal: 926 gives 5.0, and 100 gives 0.5 (0.54
            // rounded).
            float norticeMilesDistance = (metricDistance / 185.2f);

            return $"{norticeMilesDistance:F1}";
        }

        private void UpdateInteractButtonState(bool v)
        {
            if (!_needMarines) _hasMarines = true;
            
            _interactButton.interactable = v && _hasMarines;
            // Text alpha follows only v, not the worker check, so the label stays fully opaque
            // even when the button is disabled for lack of workers.
            _interactButtonText.color = new Color(_interactButtonText.color.r, _interactButtonText.color.g, _interactButtonText.color.b, v ? 1.0f : 0.5f);
            _tooltip.TooltipData.Body = _hasMarines ? "" : "You need to assign at least one Forager";
            _interactPanelCanvasGroup.SetVisibility(v, 1.0f);
        }

        public void InteractButtonClick()
        {
            OnPressInteractButton();
        }

        private void OnMarinesChanged(Workplace workplace, Tasks.TaskWorker worker)
        {
            // Any slot with a non-null value counts as an assigned worker; the panel's current
            // interactable flag is reused as the possibility value when the button is
            // re-evaluated.
            _hasMarines = _marines.WorkersAssigned.Any(t => t.Value != null);
            UpdateInteractButtonState(_interactPanelCanvasGroup.interactable);
        }
    }
}
