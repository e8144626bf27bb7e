/*
 * Tags a marker spot as a loot-box spot, with all behaviour inherited.
 */
using UnityEngine;

namespace World
{
    public class LootBoxSpot : MarkerSpot {}
}
