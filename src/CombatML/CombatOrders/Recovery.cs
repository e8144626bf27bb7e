/*
 * Plain CombatOrder subclass, created by reflection when an OrderID's name matches it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Combat.Naval
{
    public class Recovery : CombatOrder
    {
    }
}
