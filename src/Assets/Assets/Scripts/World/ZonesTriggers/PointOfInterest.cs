/*
 * An interact zone for points of interest, with all behaviour inherited.
 */
using UnityEngine;

namespace World
{
    public class PointOfInterest : PlayerInteractZone {}
}
