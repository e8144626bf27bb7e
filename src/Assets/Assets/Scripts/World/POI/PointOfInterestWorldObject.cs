/*
 * A world object with encounter data whose interact zone is placed from its marker and whose
 * parameters wrapper is POI-on-island.
 */
using UnityEngine;

namespace World
{
    public class PointOfInterestWorldObject : WorldObjectWithEncounterData
    {
        public override void Init(WorldObjectMarker marker)
        {
            base.Init(marker);

            // Runs after base.Init so that the marker's stored offset is applied last.
            _playerInteractZone.transform.localPosition = WorldObjectMarker.POIInteractZoneLocalPos;
        }

        public override WorldObjectParamsWrapper GetParamsWrapperInstance()
        {
            return new POIOnIslandParamsWrapper();
        }
    }
}
