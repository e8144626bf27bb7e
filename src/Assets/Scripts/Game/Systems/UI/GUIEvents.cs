/*
 * Identifies GUI events by fixed values 0 to 15: stat changes, failures, battle damage, sailor
 * death, and hull, gun, sail or morale damage.
 */
using UnityEngine;

namespace UIEventsTasks
{
    public enum GUIEventID
    {
        None = 0,
        HP = 1,
        CrewMorale = 2,
        Fail = 3,
        FailCrit = 4,

        ShipHealth = 5,
        Authority = 6,
        CrewFatigue = 7,

        BattleDamage = 8,
        BattleDamageCrit = 9,

        SailorDead = 10,

        DamageHull = 11,
        DamageGuns = 12,
        DamageSails = 13,
        DamageMorale = 14,
        DamageMoraleFromShipSystemStateLoss = 15
    }
}
