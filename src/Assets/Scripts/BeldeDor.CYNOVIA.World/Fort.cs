/*
 * Serializable point of interest that holds a ship entity preset and a crew preset, both set in
 * the Inspector and read-only from code, and passes its world object ID to the base.
 */
namespace World
{
    using System;
    using GameSetup;
    using UnityEngine;

    /// <summary>
    /// Big fort guarded(or not) by many soldiers
    /// </summary>
    [Serializable]
    public class Fort : POI
    {
        [SerializeField]
        private EntityPreset _shipPreset = null;
        
        public EntityPreset ShipPreset => _shipPreset;

        [SerializeField]
        private CrewPreset _crewPreset = null;
        
        public CrewPreset CrewPreset => _crewPreset;

        public Fort(WorldObjectID id) : base(id) { }
    }
}
