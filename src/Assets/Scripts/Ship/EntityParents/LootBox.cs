/*
 * LootBoxRefs adds nothing to ShipRefs and uses its component registration unchanged.
 */
using System;
using Interactables;
using Misc;
using Ship.Buoyancy;
using ShipResources;
using UnityEngine;
using UniRx;
using World;
using Weather;
using Object = UnityEngine.Object;

namespace Ship
{
    public class LootBoxRefs : ShipRefs
    {
    }
}
