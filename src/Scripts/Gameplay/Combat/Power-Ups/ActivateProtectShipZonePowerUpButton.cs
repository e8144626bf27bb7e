/*
 * Combat-order button that also carries a stat ID set in the inspector.
 */
using Stats;
using UnityEngine;

namespace Combat.Naval
{
    public class ActivateProtectShipZoneOrderButton : ActivateCombatOrderButton
    {
        [SerializeField] private StatID systemStatID;
        
        public StatID SystemStatID => systemStatID;
    }
}
