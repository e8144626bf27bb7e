/*
 * Inspector-set pairing of an encounter asset with the mean hours until it happens, which
 * TravelSystem rolls daily.
 */
using UnityEngine;

namespace World
{
    [System.Serializable]
    public class TravelEvent
    {
        public Encounters.WorldObjectEncountersData Event => _event;
        public int MeanHoursToHappen => _meanHoursToHappen;
         
        [SerializeField] private Encounters.WorldObjectEncountersData _event;
        [SerializeField] private int _meanHoursToHappen;
    }
}
