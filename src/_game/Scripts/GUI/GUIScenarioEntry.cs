/*
 * A clickable list entry that shows one game scenario's name and sprite, dims itself when not
 * selected, and passes itself to the callback given to Init when clicked. Init must run before
 * OnClick, because OnClick invokes the stored callback with no null check.
 */
using System;
using Scenario;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameSetup
{
    public class GUIScenarioEntry : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TextMeshProUGUI _name;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Tooltip _tooltip;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        
        private Action<GUIScenarioEntry> _onClick;
        
        public GameScenario GameScenario { get; private set; }

        public void Init(GameScenario scenario, Action<GUIScenarioEntry> onClick)
        {
            GameScenario = scenario;
            _name.text = scenario.Name ?? "";
            _icon.sprite = scenario.ScenarioSprite;
            // The button and tooltip are set as opposites: in a demo with the scenario
            // unavailable, the button is off and the tooltip on; otherwise the button is on and
            // the tooltip off.
            _button.enabled = !Persistent.IsDemo || scenario.IsAvailableInDemo;
            _tooltip.enabled = Persistent.IsDemo && !scenario.IsAvailableInDemo;
            
            _onClick = onClick;
        }

        public void SetSelectionState(bool v)
        {
            // Selected entries are fully opaque; unselected ones are drawn at half alpha.
            _canvasGroup.alpha = v ? 1f : 0.5f;
        }
        
        public void OnClick()
        {
            _onClick.Invoke(this);
        }
    }
}
