/*
 * Serializable world-object parameters for a point of interest, by ID.
 */
using System;
using UnityEngine;

namespace World
{
    [Serializable]
    public class POI : WorldObjectParams
    {
        public POI(WorldObjectID id) : base(id)
        {
        }
    }
}
