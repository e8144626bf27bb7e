/*
 * A buoyancy behaviour holding serialized references to floating data, a floating body and a
 * behaviours container, with no methods of its own.
 */
using Crest;
using Ship.Buoyancy;
using UnityEngine;

namespace Ship
{
    public class SinkingSequence : BuoyancyBehaviour
    {
        [SerializeField] private FloatingData floatingData;
        [SerializeField] private FloatingBody floatingBody;

        [SerializeField] private GameObject _behavioursContainer;
    }
}
