/*
 * Buoyancy behaviour type that declares no members of its own.
 */
using UnityEngine;

namespace Ship.Buoyancy
{
    public class GroundSlow : BuoyancyBehaviour
    {
    }
}
