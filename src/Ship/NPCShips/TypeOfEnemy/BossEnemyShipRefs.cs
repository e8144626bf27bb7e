/*
 * Another NPCShipRefs subtype with no members of its own beyond those inherited.
 */
using UnityEngine;

namespace Ship
{
    public class BossEnemyShipRefs : NPCShipRefs
    {
    }
}
