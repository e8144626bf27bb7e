/*
 * Base for spawned world objects: it keeps a back-reference to its marker and lets subclasses
 * supply their own params wrapper.
 */
using UnityEngine;

namespace World
{
    public class WorldObject : MonoBehaviourCached
    {
        public WorldObjectMarker WorldObjectMarker { get; private set; }

        public virtual void Init(WorldObjectMarker marker)
        {
            WorldObjectMarker = marker;
        }

        public virtual WorldObjectParamsWrapper GetParamsWrapperInstance()
        {
            return new WorldObjectParamsWrapper();
        }
    }
}
