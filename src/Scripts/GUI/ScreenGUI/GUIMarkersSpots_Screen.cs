/*
 * Keeps one screen-space marker entry for each active marker spot in the region and moves the
 * entries to stay on screen every frame. Init subscribes to the spots already in the checker's
 * MarkerSpotsInRegion and to later adds and removes, skipping any spot not flagged ShowOnScreen.
 * Each subscribed spot's IsActive stream spawns or destroys a GUIMarkerSpotEntry_Screen.
 * LateUpdate projects every entry through the camera, folds spots behind the camera onto the top
 * or bottom edge and clamps them to the screen, with clamp bounds recomputed when the resolution
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using World;

namespace GUIMarkerSpots
{
    public class GUIMarkersSpots_Screen : ScreenGUI
    {
        [SerializeField] private GUIMarkerSpotEntry_Screen guiMarkerSpotEntryScreenPrefab;
        
        [SerializeField] private RectTransform _guiMarkerSpotsRoot;
        /// <summary>
        /// Cosine threshold against the camera's forward vector; the default 0.8 shows the distance
        /// only within about 37 degrees of the view direction.
        /// </summary>
        [SerializeField] private float _dotProductToShowMarkers = 0.8f;
        
        private List<GUIMarkerSpotEntry_Screen> _guiMarkerSpotEntries = new List<GUIMarkerSpotEntry_Screen>();
        private List<IDisposable> _markersCollectionDisposables = new List<IDisposable>();
        /// <summary>
        /// Holds one subscription list per container; a container can be added only once, since
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<MarkerSpotStateContainer,List<IDisposable>> _markersStateDisposables = new Dictionary<MarkerSpotStateContainer, List<IDisposable>>();
        private GUIMarkerSpotEntry_Screen _currentMarkerSpotForInteraction;
        private Camera _camera;
        private Workplaces.Marines _marines;


        private float minX;
        private float maxX;
        private float minY;
        private float maxY;
        private float halfWidth;
        private float halfHeight;

        private float _prevScreenWidth;
        private float _prevScreenHeight;

        public void Init(MarkersSpotsDistanceChecker markersSpotsDistanceChecker, Camera cam, Workplaces.Marines marines)
        {
            _camera = cam;
            _marines = marines;
            UpdateMinMaxClamps();

            foreach (KeyValuePair<WorldObjectMarker, MarkerSpotStateContainer> markerSpot in markersSpotsDistanceChecker.MarkerSpotsInRegion)
            {
                if (markerSpot.Value.MarkerSpot.ShowOnScreen)
                {
                    SubscribeToMarkerSpotContainer(markerSpot.Value);    
                }
            }

            markersSpotsDistanceChecker.MarkerSpotsInRegion
                .ObserveAdd()
                .Subscribe(x =>
                {
                    if (x.Value.MarkerSpot.ShowOnScreen)
                    {
                        SubscribeToMarkerSpotContainer(x.Value);
                    }
                })
                .AddTo(_markersCollectionDisposables);
            
            markersSpotsDistanceChecker.MarkerSpotsInRegion
                .ObserveRemove()
                .Subscribe(x =>
                {
                    UnsubscribeFromMarkerSpotContainer(x.Value);
                })
                .AddTo(_markersCollectionDisposables);
        }

        private void UpdateMinMaxClamps()
        {
            halfWidth = Screen.width / 2f;
            halfHeight = Screen.height / 2f;
            // Half the prefab size keeps the whole marker on screen. A 1920x1080 screen with a
            // 100x60 root gives x in 50..1870 and y in 30..1050.
            minX = guiMarkerSpotEntryScreenPrefab.Root.sizeDelta.x / 2;
            maxX = Screen.width - minX;
            minY = guiMarkerSpotEntryScreenPrefab.Root.sizeDelta.y / 2;
            maxY = Screen.height - minY;
        }

        private void OnDisable()
        {
            // Only the add and remove subscriptions are disposed here; clearing the list means a
            // second disable does not dispose them again.
            _markersCollectionDisposables.ForEach(t => t.Dispose());
            _markersCollectionDisposables.Clear();
        }

        private void Update()
        {
            CheckResolution();
        }

        /// <summary>
        /// Needed to update min max values if player has chenged resolution.
        /// </summary>
        private void CheckResolution()
        {
            // Both previous values start at 0, so the first Update always recomputes the clamps.
            if (_prevScreenHeight != Screen.height || _prevScreenWidth != Screen.width)
            {
                _prevScreenWidth  = Screen.width;
                _prevScreenHeight = Screen.height;
                UpdateMinMaxClamps();
            }
        }

        private void LateUpdate()
        {
            for (int i = 0; i < _guiMarkerSpotEntries.Count; i++)
            {
                GUIMarkerSpotEntry_Screen markerEntry_Screen = _guiMarkerSpotEntries[i];

                Vector3 pos = _camera.WorldToScreenPoint(markerEntry_Screen.MarkerSpotStateContainer.MarkerSpot.transform.position);

                // A negative dot means the spot is behind the camera, where WorldToScreenPoint
                // gives a mirrored position.
                float dot = Vector3.Dot((markerEntry_Screen.MarkerSpotStateContainer.MarkerSpot.transform.position - _camera.transform.position).normalized, _camera.transform.forward);

                if (dot < 0)
                {
                    // Mirroring x puts the marker on the side where the spot actually lies, so x
                    // 300 on a 1920-wide screen becomes 1620. y snaps to the top edge when the
                    // projection falls in the lower half, and to the bottom edge otherwise.
                    pos.x = Screen.width - pos.x;
                    pos.y = (pos.y < halfHeight) ? maxY : minY;
                }

                pos.x = Mathf.Clamp(pos.x, minX, maxX);
                pos.y = Mathf.Clamp(pos.y, minY, maxY);

                // The marker and its distance label are shown only while the spot is within the
                // dot threshold; spots outside it are still positioned but hidden.
                markerEntry_Screen.UpdateMarker(pos, dot > _dotProductToShowMarkers);
            }
        }
        
        private void SubscribeToMarkerSpotContainer(MarkerSpotStateContainer markerSpotStateContainer)
        {
            List<IDisposable> disposables = new List<IDisposable>();
            markerSpotStateContainer.IsActive
                .Subscribe(x =>
                {
                    OnMarkerStateChanged(markerSpotStateContainer, x);
                })
                .AddTo(disposables);

            _markersStateDisposables.Add(markerSpotStateContainer, disposables);
        }

        private void UnsubscribeFromMarkerSpotContainer(MarkerSpotStateContainer markerSpotStateContainer)
        {
            // Removes the on-screen entry first, so the marker also disappears for a container
            // that was never subscribed; both that step and the lookup below return quietly when
            // nothing matches.
            OnMarkerStateChanged(markerSpotStateContainer, false);

            if (!_markersStateDisposables.ContainsKey(markerSpotStateContainer)) return;
            _markersStateDisposables[markerSpotStateContainer].ForEach(t => t.Dispose());
            _markersStateDisposables[markerSpotStateContainer].Clear();
            _markersStateDisposables.Remove(markerSpotStateContainer);
        }

        private void OnMarkerStateChanged(MarkerSpotStateContainer markerSpotStateContainer, bool isActive)
        {
            if (isActive)
            {
                // Each true value spawns a new entry; a false value removes only the first entry
                // found for that container.
                _guiMarkerSpotEntries.Add(SpawnGUIMarker(markerSpotStateContainer));
            }
            else
            {
                var guiSpot = _guiMarkerSpotEntries.FirstOrDefault(t => t.MarkerSpotStateContainer == markerSpotStateContainer);
                if(guiSpot == null) return;
                _guiMarkerSpotEntries.Remove(guiSpot);
                Destroy(guiSpot.gameObject);
            }
        }

        private GUIMarkerSpotEntry_Screen SpawnGUIMarker(MarkerSpotStateContainer markerSpotStateContainer)
        {
            GUIMarkerSpotEntry_Screen marker = Instantiate(guiMarkerSpotEntryScreenPrefab, _guiMarkerSpotsRoot);
            marker.Init(markerSpotStateContainer, _marines);
            return marker;
        }
    }
}
