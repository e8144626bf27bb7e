/*
 * Tags a marker spot as a point-of-interest spot, with nothing added.
 */
using UnityEngine;

namespace World
{
    public class POISpot : MarkerSpot { }
}
