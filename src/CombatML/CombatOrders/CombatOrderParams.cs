/*
 * ScriptableObject asset describing one order: its activation cost, the OrderID that selects its
 * class, a button sprite and tooltip text. All are set in the inspector and read through getters.
 */
using Encounters;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Combat.Naval
{
    /// <summary>
    /// Params should be added to CombatOrdersHolder
    /// </summary>
    [CreateAssetMenu(menuName = "SO/Combat ability param")]
    public class CombatOrderParams : ScriptableObject
    {
        [SerializeField]
        private int _costToActivate;
        
        [SerializeField]
        private CombatOrderID _orderID;

        /// <summary>
        /// FormerlySerializedAs also loads data stored under _activateAbilityButtonSprite into this
        /// field.
        /// </summary>
        [Space]
        [Header("UI")]
        [FormerlySerializedAs("_activateAbilityButtonSprite")]
        [SerializeField]
        private Sprite _activateOrderButtonSprite;

        [Space]
        [Header("Tooltip data")]
        [SerializeField]
        private string _tooltipHeader;
        
        [TextArea]
        [SerializeField]
        private string _tooltipBody;

        public Sprite ActivateOrderButtonSprite => _activateOrderButtonSprite;
        
        public string TooltipHeader => _tooltipHeader;
        
        public string TooltipBody => _tooltipBody;

        public int CostToActivate => _costToActivate;

        /// <summary>
        /// The enum name must match a CombatOrder subclass in Combat.Naval, because the order hosts
        /// build each order by reflection from "Combat.Naval." plus this name.
        /// </summary>
        public CombatOrderID OrderID => _orderID;
    }
}
