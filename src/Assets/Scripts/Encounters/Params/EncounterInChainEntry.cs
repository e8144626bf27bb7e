/*
 * Serializable holder exposing one encounter ID as read-only in code.
 */
using UnityEngine;

namespace Encounters
{
    [System.Serializable]
    public class EncounterInChainEntry
    {
        [SerializeField] private EncounterID _encounterID;
        public EncounterID EncounterID => _encounterID;
    }
}
