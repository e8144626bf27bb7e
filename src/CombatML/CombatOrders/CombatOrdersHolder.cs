/*
 * ScriptableObject listing the CombatOrderParams that an order host turns into orders, in list
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Combat.Naval
{
    /// <summary>
    /// Holder for combat ability params
    /// </summary>
    [CreateAssetMenu(menuName = "SO/Combat abilities holder")]
    public class CombatOrdersHolder : ScriptableObject
    {
        [SerializeField]
        private List<CombatOrderParams> _combatAbilityParams = new List<CombatOrderParams>();

        /// <summary>
        /// Returns the serialized list itself, not a copy; a repeated OrderID in it makes the
        /// host's Init throw.
        /// </summary>
        public List<CombatOrderParams> CombatAbilityParams => _combatAbilityParams;
    }
}
