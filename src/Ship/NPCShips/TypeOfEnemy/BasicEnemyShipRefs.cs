/*
 * An NPCShipRefs subtype that adds nothing; every member is inherited.
 */
using UnityEngine;

namespace Ship
{
    public class BasicEnemyShipRefs : NPCShipRefs
    {
    }
}
