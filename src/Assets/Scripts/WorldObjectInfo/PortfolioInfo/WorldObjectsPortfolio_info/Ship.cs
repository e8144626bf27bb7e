/*
 * Serializable world object parameters for a ship: an entity preset and a crew preset set in the
 * Inspector. The constructor only passes the ID to the base.
 */
namespace World
{
    using System;
    using GameSetup;
    using UnityEngine;

    [Serializable]
    public class Ship : WorldObjectParams
    {
        [SerializeField] private EntityPreset _shipPreset;
        [SerializeField] private CrewPreset _crewPreset;

        public EntityPreset ShipPreset => _shipPreset;
        public CrewPreset CrewPreset => _crewPreset;

        public Ship(WorldObjectID id) : base(id)
        {
        }
    }
}
