/*
 * Draws a screen marker over one enemy ship: Init binds it to the ship and camera, subscribes to
 * the player's target and range events, and computes screen bounds. The event handlers store the
 * current target and range flag, and LateUpdate projects the ship to the screen every frame,
 * showing the marker only inside the bounds and in range, at full alpha only for the current
 * target.
 */
using System;
using Ship;
using Stats;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class GUIEnemyHull : ScreenGUI
    {
        /// <summary>
        /// World-space height added above the ship before projecting, so the marker floats over it.
        /// </summary>
        [SerializeField] private float _yPosOffset = 50;

        [SerializeField] private RectTransform _rect;
        [SerializeField] private TextMeshProUGUI _shipName;
        [SerializeField] private TextMeshProUGUI _hullText;
        [SerializeField] private Image _hullPb;
        [SerializeField] private Image _selectedImage;
        [SerializeField] private CanvasGroup _readyToShootCG;
        [SerializeField] private CanvasGroup _boardingCG;
        [SerializeField] private Color _colorSelection;
        [SerializeField] private Color _colorSelectionAndShooting;
        [SerializeField] private Transform _ordersPanel;
        
        private CameraControl.CameraControl _cameraControl;
        private Stat _hullStat;
        private Sprite _defaultSpriteHull;

        public EntityRefs EntityRefs { get; private set; }
        public Transform OrdersPanel => _ordersPanel;
        
        public void Init(EntityRefs entityRefs, CameraControl.CameraControl cameraControl)
        {
            EntityRefs = entityRefs;
            _cameraControl = cameraControl;
            
            // These are static events, so OnDisable must remove these handlers or they outlive the
            // marker.
            ShipShooting.PlayerShipCannons.OnPlayerTargetChange += OnPlayerTargetChange;
            ShipShooting.PlayerShipCannons.OnPlayerDistanceToTargetFit += OnPlayerDistanceToTargetFit;
            
            var entityStats = entityRefs.Get<EntityStats>();

            // Name text and hull bar are optional; hull text is bound only when the bar is present
            // and the ship has a hull stat.
            if (_shipName)
            {
                _shipName.text = entityRefs.EntityName.text;
            }

            if (_hullPb)
            {
                var hull = entityStats.GetStat(StatID.ShipHull);
                
                if (hull != null)
                {
                    InitStat(hull, _hullPb);
                    InitStat(hull, _hullText);
                }
            }

            halfWidth = Screen.width / 2f;
            halfHeight = Screen.height / 2f;

            // Bounds keep the marker's centre half its size from the edges, with 100 extra pixels
            // top and bottom; on 1920x1080 with a 200x60 rect, x stays within 100..1820 and y
            // within 130..950.
            minX = _rect.sizeDelta.x / 2f;
            maxX = Screen.width - minX;

            minY = 100 + _rect.sizeDelta.y / 2f;
            maxY = Screen.height - minY;
            
            // Starts as a non-target at 0.33 alpha and hidden, since no range event has arrived
            // yet.
            OnPlayerTargetChange(null);
        }
        
        private void OnDisable() 
        {
            ShipShooting.PlayerShipCannons.OnPlayerTargetChange -= OnPlayerTargetChange;
            ShipShooting.PlayerShipCannons.OnPlayerDistanceToTargetFit -= OnPlayerDistanceToTargetFit;
        }

        private Ship.EntityRefs _currentPlayerTarget;
        private bool _distanceToShowFit;
        private float _currentMaxAlpha;
        
        private void OnPlayerTargetChange(EntityRefs entityRefs)
        {
            _currentPlayerTarget = entityRefs;

            // Every marker hears every target change; only the targeted ship's marker gets full
            // alpha.
            _currentMaxAlpha = _currentPlayerTarget == EntityRefs ? 1f : 0.33f;
            _canvasGroup.SetVisibility(_distanceToShowFit, _currentMaxAlpha);
        }
        
        private void OnPlayerDistanceToTargetFit(EntityRefs entityRefs, bool fitForShown, float distance)
        {
            // Range events arrive for all ships, so each marker ignores those for other ships.
            if (EntityRefs != entityRefs)
            {
                return;
            }

            _distanceToShowFit = fitForShown;
            
            _canvasGroup.SetVisibility(_distanceToShowFit, _currentMaxAlpha);
            // The boarding hint shows only under CombatHandler.BOARDING_DISTANCE.
            _boardingCG.SetVisibility(distance < CombatHandler.BOARDING_DISTANCE, 1);
        }

        private void LateUpdate()
        {
            _readyToShootCG.SetVisibility(ShipShooting.PlayerShipCannons.AnyCannonCanShootRightNow && _currentPlayerTarget == EntityRefs, 1);
            _selectedImage.color = _readyToShootCG.IsVisible() ? _colorSelectionAndShooting : _colorSelection;
            
            var shipPos = _cameraControl.Camera.WorldToScreenPoint(EntityRefs.EntityTransform.position + new Vector3(0, _yPosOffset, 0));

            var isInFrontOfCamera = Vector3.Dot((EntityRefs.EntityTransform.position - _cameraControl.CameraTransform.position).normalized, _cameraControl.CameraTransform.forward) >= 0;

            // WorldToScreenPoint mirrors points behind the camera, so x is flipped and y is pinned
            // to the opposite vertical bound.
            if (!isInFrontOfCamera)
            {
                shipPos.x = Screen.width - shipPos.x;
                // A projected y below mid-screen goes to maxY, otherwise to minY.
                shipPos.y = shipPos.y < halfHeight ? maxY : minY;
            }
            
            // Bounds are strict, so a marker on or beyond an edge is hidden.
            UpdateMarker(shipPos, shipPos.x > minX && shipPos.x < maxX && shipPos.y > minY && shipPos.y < maxY);
        }

        private float minX;
        private float maxX;

        private float minY;
        private float maxY;
        private float halfWidth;
        private float halfHeight;
        
        private void UpdateMarker(Vector2 screenPos, bool showDistance)
        {
            _rect.position = screenPos;
            
            _canvasGroup.SetVisibility(showDistance && _distanceToShowFit, _currentMaxAlpha);
        }
        
        private void InitStat(Stat stat, Image progressBar)
        {
            // AddTo(this) ties the subscription to this component's GameObject, so it ends when
            // that is destroyed.
            stat.ValueNormalized.Subscribe(x => progressBar.fillAmount = stat.ValueNormalized.Value).AddTo(this);
        }
        
        private void InitStat(Stat stat, TextMeshProUGUI textValue)
        {
            // The value is not rounded: 0.5 shows "50%", while other fractions print the raw float
            // product.
            stat.ValueNormalized.Subscribe(x => textValue.text = $"{stat.ValueNormalized.Value * 100}%").AddTo(this);
        }
    }
}
