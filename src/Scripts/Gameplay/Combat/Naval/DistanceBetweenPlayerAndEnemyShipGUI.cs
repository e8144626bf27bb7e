/*
 * Screen panel with a slider whose handle faces the direction the slider value is moving. It hides
 * when CombatHandler raises combat end, listening only while enabled. Each frame while active, it
 * sums value changes and flips the handle once the sum passes a threshold.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Combat.Naval
{
    public class DistanceBetweenPlayerAndEnemyShipGUI : ScreenGUI
    {
     
        [SerializeField] private Slider _slider;
        [SerializeField] private Transform _sliderHandleTransform;
        /// <summary>
        /// The summed change must pass this in either direction before the handle flips, so small
        /// jitter does not make it flicker.
        /// </summary>
        [SerializeField] private float _minChangeHandleDifference = 0.02f;
        
        private CombatHandler _combatHandler;
        private float _differenceBetweenSliderHandlePreviousValue;
        private float _previousSliderValue;

        private void OnEnable()
        {
            CombatHandler.OnCombatEnd += OnCombatEnd;
        }

        private void OnDisable()
        {
            CombatHandler.OnCombatEnd -= OnCombatEnd;
        }

        private void Init(Ship.EntityRefs npcShipRefs)
        {
            if(_combatHandler is null) _combatHandler = FindObjectOfType<CombatHandler>();
            Show();
        }

        private void OnCombatEnd()
        {
            Hide();
        }

        
        private void Update()
        {
            if(IsActive == false) return;
            
            UpdateSliderHandle();
        }
        
        private void UpdateSliderValue(float v)
        {
            _slider.value = v;
        }
        
        
        private void UpdateSliderHandle()
        {
            // Changes add up across frames, so slow steady movement still flips the handle.
            // Example: with threshold 0.02, three frames of +0.01 reach 0.03, set the handle to
            // identity and reset the sum to 0.
            _differenceBetweenSliderHandlePreviousValue += _slider.value - _previousSliderValue;


            if (_differenceBetweenSliderHandlePreviousValue > _minChangeHandleDifference)
            {
                _sliderHandleTransform.transform.rotation = Quaternion.identity;
                _differenceBetweenSliderHandlePreviousValue = 0;
            } else if (_differenceBetweenSliderHandlePreviousValue < -_minChangeHandleDifference)
            {
                _sliderHandleTransform.rotation = Quaternion.Euler(0, 180, 0);
                _differenceBetweenSliderHandlePreviousValue = 0;
            }
            
            _previousSliderValue = _slider.value;
        }
    }
}
