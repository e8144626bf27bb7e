/*
 * Spawns combat-order buttons from a single prefab, placing each under the player's selection
 * panel or, when an enemy panel is given, under that panel as an enemy ability.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Combat.Naval
{
    public class CombatOrdersGUI : MonoBehaviour
    {
        [SerializeField] private ActivateCombatOrderButton _activateCombatOrderButtonPrefab;
        [SerializeField] private Transform _buttonsSelectPanel;

        private GUICombat _battleBottomPanelGUI;

        public ActivateCombatOrderButton CreateAbilityButton(CombatOrderParams orderParams, System.Action onButtonClick, Transform enemyOrdersPanel)
        {
            // Finds and caches the scene's GUICombat on the first call only.
            if (_battleBottomPanelGUI is null) _battleBottomPanelGUI = FindObjectOfType<GUICombat>();

            // A non-null panel is the only signal that the order is the enemy's, and Init then
            // makes the button non-interactable.
            bool isEnemyAbility = enemyOrdersPanel != null;
            var abilityButton = Instantiate(_activateCombatOrderButtonPrefab, isEnemyAbility ? enemyOrdersPanel : _buttonsSelectPanel);
            abilityButton.Init(orderParams, onButtonClick, isEnemyAbility);
            
            return abilityButton;
        }
    }
}
