/*
 * Drives the player's combat HUD: per-cannon reload fill and ready markers, ammo count, a
 * battery-to-target alignment slider with a direction arrow, and distance to target coloured by
 * range band. Init wires reactive subscriptions tied to this component's lifetime and shows or
 * hides the panel as CombatHandler.IsInCombat changes. Update refreshes battle info only after
 * Init and while in combat. Ammo cycling walks the list given by SetAmmoTypes, which must be set
 * before any choice, and pushes the chosen type to the ship's cannons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interactables;
using ShipResources;
using ShipShooting;
using Stats;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class GUICombat : ScreenGUI
    {
        /// <summary>
        /// Indexed per cannon: the left battery uses 0 upward and the right battery starts at 3.
        /// Both loops in Init use the left battery's cannon count.
        /// </summary>
        [SerializeField] private List<Image> _cannonsReloadingImages = new List<Image>();
        [SerializeField] private List<Image> _cannonsShootState = new List<Image>();
        
        [SerializeField] private ChosenAmmoGUI _chosenAmmoGUI;
        [SerializeField] private Slider _targetRelativeToBatteryAccuracySlider;
        [SerializeField] private Image _accuracySliderDirectionImage;
        [SerializeField] private TextMeshProUGUI _targetRelativeToBattertAccuracyText;
        [SerializeField] private TextMeshProUGUI _distanceToTargetText;
        [SerializeField] private TextMeshProUGUI _ammoLeftText;
        [SerializeField] private GUIEnemiesSystems _guiEnemiesSystems;
        

        private CannonAmmoSO _ammoTypesSO;
        private PlayerShipCannons _shipCannons;
        private ShipResourcesHolder _shipResourcesHolder;
        private CameraControl.CameraControl _cameraControl;

        private bool _initialized;
        private float _lastAccuracySliderValue;
        private float _diff;
        /// <summary>
        /// Multipliers driven by combat orders and ship stats: 0.5 while ShootaBoyz is active, 2
        /// while MakeEveryShotCount is active, and 1 otherwise.
        /// </summary>
        private float _reloadTimeBounsFromShootaBoyz = 1f;
        private float _reloadTimeBonusFromMakeShotCount = 1f;
        private float _reloadTimeBonusFromCannonsReloadingFactor = 1f;
        private int _chosenAmmoTypeIndex;
        private StatID _chosenTargetStatID;

        public void Init(PlayerShipCannons shipCannons, PlayerShipShootingController playerShipShootingController, Ship.EntityRefs shipRefs, CameraControl.CameraControl cameraControl)
        {
            // Visibility follows IsInCombat. Hide keeps the panel hidden while wiring, and the
            // explicit OnCombatStateChanged call near the end applies the current state.
            CombatHandler.IsInCombat.Subscribe(OnCombatStateChanged).AddTo(this);
            Hide();
            
            _shipCannons = shipCannons;
            _cameraControl = cameraControl;

            var leftBattery = shipCannons.LeftCannonBattery;
            var rightBattery = shipCannons.RightCannonBattery;
            var cannonLength = leftBattery.ShipCannons.Length;

            for (int i = 0; i < cannonLength; i++)
            {
                // A per-iteration copy is needed because each closure would otherwise capture the
                // single shared for-loop variable.
                int cannonIndex = i;
                leftBattery.ShipCannons[i].CannonWorkplace.ReloadingProgress.Subscribe( x =>
                {
                    _cannonsReloadingImages[cannonIndex].fillAmount = x;
                    // The ready marker shows only once reloading progress reaches 1.
                    _cannonsShootState[cannonIndex].enabled = x >= 1;
                }).AddTo(this);
            }
            
            for (int i = 0; i < cannonLength; i++)
            {
                int cannonIndex = i;
                rightBattery.ShipCannons[i].CannonWorkplace.ReloadingProgress.Subscribe( x =>
                {
                    _cannonsReloadingImages[cannonIndex + 3].fillAmount = x;
                    _cannonsShootState[cannonIndex + 3].enabled = x >= 1;
                    
                }).AddTo(this);
            }

            _shipResourcesHolder = shipRefs.Get<ShipResourcesHolder>();

            // All three stocks are observed, but UpdateAmmoText only writes the count of the
            // currently chosen type.
            _shipResourcesHolder.AvailableResources[InteractableObjectID.RoundShot].Amount.Subscribe( x =>
            {
                UpdateAmmoText(InteractableObjectID.RoundShot, x);
            }).AddTo(this);
            
            _shipResourcesHolder.AvailableResources[InteractableObjectID.ChainShot].Amount.Subscribe( x =>
            {
                UpdateAmmoText(InteractableObjectID.ChainShot, x);
            }).AddTo(this);
            
            _shipResourcesHolder.AvailableResources[InteractableObjectID.GrapeShot].Amount.Subscribe( x =>
            {
                UpdateAmmoText(InteractableObjectID.GrapeShot, x);
            }).AddTo(this);
            
            // On an ammo switch the stock for the new type is reread, so the text does not keep
            // the previous type's count.
            _shipCannons.ChosenAmmoType.Subscribe( x =>
            {
                _ammoLeftText.text = _shipResourcesHolder.GetAmountOfResource(x).ToString();
            }).AddTo(this);

            shipRefs.Get<ShipStats>().CannonsReloadingTimeFactor.Subscribe(x => { _reloadTimeBonusFromCannonsReloadingFactor = x; }).AddTo(this);
            
            
            var combatOrders = FindObjectOfType<PlayerCombatOrders>();
            combatOrders.CombatOrdersDictionary[CombatOrderID.ShootaBoyz].IsActive
                .Subscribe(x => { _reloadTimeBounsFromShootaBoyz = x ? 0.5f : 1f;}).AddTo(this);
            combatOrders.CombatOrdersDictionary[CombatOrderID.MakeEveryShotCount].IsActive
                .Subscribe(x => { _reloadTimeBonusFromMakeShotCount = x ? 2 : 1f;}).AddTo(this);
            

            var workerRegistry = shipRefs.Get<Sailors.WorkersRegistry>();
            
            OnCombatStateChanged(CombatHandler.IsInCombat.Value);
            
            // Update returns early until this is set, so it cannot touch the cannons before Init
            // assigns them.
            _initialized = true;
        }

        private void OnCombatStateChanged(bool v)
        {
            if (v) Show();
            else Hide();
        }

        private void UpdateAmmoText(InteractableObjectID ammoType, int value)
        {
            if(_shipCannons.ChosenAmmoType.Value == ammoType) _ammoLeftText.text = value.ToString();
        }
        
        private void Update()
        {
            if (_initialized == false || CombatHandler.IsInCombat.Value == false) return;

            UpdateBattleInfo();
        }

        private void UpdateBattleInfo()
        {
            _shipCannons.GetScatterModifier(0, true);
            
            _targetRelativeToBatteryAccuracySlider.value = _shipCannons.FacingBatteryToTargetDot();
            
            // Uses the same summed-change scheme as the distance panel, with threshold 0.04. A
            // rising value turns the image 180 degrees around Y, and a falling value restores
            // identity.
            _diff += _targetRelativeToBatteryAccuracySlider.value - _lastAccuracySliderValue;

            if (_diff > 0.04f)
            {
                _accuracySliderDirectionImage.transform.rotation = Quaternion.Euler(0, 180, 0);
                _diff = 0;
            } else if (_diff < -0.04f)
            {
                _accuracySliderDirectionImage.transform.rotation = Quaternion.identity;
                _diff = 0;
            }

            _lastAccuracySliderValue = _targetRelativeToBatteryAccuracySlider.value;

            _targetRelativeToBattertAccuracyText.text = $"+{_shipCannons.AccuracyModifierFromAngle}";
            _distanceToTargetText.text = $"{_shipCannons.DistanceToCurrentTarget:F0}";

            // DistanceParams must have at least two entries. Beyond entry 1 the text is red,
            // beyond entry 0 it is yellow, and otherwise green. Example: with bands 100 and 200, a
            // distance of 150 is yellow and 250 is red.
            if (_shipCannons.DistanceToCurrentTarget > _shipCannons.ShipCannonsParams.DistanceParams[1].Distance)
                _distanceToTargetText.color = Color.red;
            else if (_shipCannons.DistanceToCurrentTarget > _shipCannons.ShipCannonsParams.DistanceParams[0].Distance)
                _distanceToTargetText.color = Color.yellow;
            else
                _distanceToTargetText.color = Color.green;

            // The angle and distance terms are clamped at zero, then angle plus worker skill plus
            // additional modifier is scaled by the distance term as a percentage. Example: 10 + 5
            // + 5 with distance 80 gives 20 * 80 / 100 = 16.
            var a = Mathf.Max((int) _shipCannons.AccuracyModifierFromAngle, 0);
            var b = Mathf.Max(_shipCannons.AccuracyModifierFromDistance, 0);
            var c = _shipCannons.WorkerSkillOnCurrentBattery();
            var d = _shipCannons.AdditionalAccuracyModifier;
            var overallAccuracy = (a + c + d) * b / 100f;
        }
        
        /// <summary>
        /// Wraps from the last ammo type back to the first.
        /// </summary>
        public void ChooseNextAmmo()
        {
            if (_chosenAmmoTypeIndex == _ammoTypesSO.CannonAmmo.Length - 1)
            {
                _chosenAmmoTypeIndex = 0;
            }
            else
            {
                _chosenAmmoTypeIndex++;
            }
            OnAmmoChosen();
        }

        /// <summary>
        /// Wraps from the first ammo type to the last.
        /// </summary>
        public void ChoosePreviousAmmo()
        {
            if (_chosenAmmoTypeIndex == 0)
            {
                _chosenAmmoTypeIndex = _ammoTypesSO.CannonAmmo.Length - 1;
            }
            else
            {
                _chosenAmmoTypeIndex--;
            }
            OnAmmoChosen();
        }

        /// <summary>
        /// Shows the sprite of the entry at the current index and makes that entry's type the
        /// batteries' ammo.
        /// </summary>
        private void OnAmmoChosen()
        {
            _chosenAmmoGUI.ButtonImage.sprite = _ammoTypesSO.CannonAmmo[_chosenAmmoTypeIndex].AmmoSprite;
            _shipCannons.UpdateBatteryAmmo(_ammoTypesSO.CannonAmmo[_chosenAmmoTypeIndex].Type);
        }

        public void SetAmmoTypes(CannonAmmoSO ammoTypesSO)
        {
            _ammoTypesSO = ammoTypesSO;
            
        }

        /// <summary>
        /// Direct choice of ammo. It applies the type and sprite, then moves the cycling index to
        /// the matching entry so next and previous continue from there. If no entry matches, the
        /// index stays as it was.
        /// </summary>
        public void OnAmmoChosen(InteractableObjectID cannonAmmoType, Sprite canonAmmoSprite)
        {
            _chosenAmmoGUI.ButtonImage.sprite = canonAmmoSprite;
            _shipCannons.UpdateBatteryAmmo(cannonAmmoType);
            for (int i = 0; i < _ammoTypesSO.CannonAmmo.Length; i++)
            {
                if (_ammoTypesSO.CannonAmmo[i].Type == cannonAmmoType)
                {
                    _chosenAmmoTypeIndex = i;
                    break;
                }
            }
        }
        
        public void AddEnemyInfoBlock(Ship.EntityRefs enemy, CameraControl.CameraControl cameraControl)
        {
            _guiEnemiesSystems.AddEnemyShipRefs(enemy, cameraControl);
        }
        
        public void RemoveEnemyInfoBlock(Ship.EntityRefs enemy)
        {
            _guiEnemiesSystems.RemoveEnemyShipRefs(enemy);
        }
    }
}
