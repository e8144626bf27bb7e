/*
 * Runtime record for one map spot that links it to its world marker and its encounter completion
 * flags. It exposes reactive active and interact-possible flags for observers and the last
 * distance to the player. A spot starts active only if it was explored before and its marker has
 * not been passed.
 */
using System.Collections.Generic;
using Encounters;
using UniRx;
using UnityEngine;
using XNode;

namespace World
{
    public class MarkerSpotStateContainer
    {
        public MarkerSpot MarkerSpot { get; private set; }
        public WorldObjectMarker WorldObjectMarker { get; private set; }
        public int LastDistanceToPlayer { get; private set; }
        public bool WasExploredAtLeastOnce { get; set; }

        public bool RevealFog { get; set; }

        public List<EncounterCompletionStateWrapper> EncountersCompletionStatesWrappers { get; private set; }

        public ReactiveProperty<bool> IsActive { get; private set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> InteractIsPossible { get; private set; } = new ReactiveProperty<bool>();

        public MarkerSpotStateContainer(MarkerSpot markerSpot, WorldObjectMarker marker, List<EncounterCompletionStateWrapper> encountersCompletionStatesWrappers, bool wasExploredAtLeastOnce)
        {
            MarkerSpot = markerSpot;
            WorldObjectMarker = marker;
            EncountersCompletionStatesWrappers = encountersCompletionStatesWrappers;
            WasExploredAtLeastOnce = wasExploredAtLeastOnce;
            // The raycast origin is fixed 50 units above the spot's position at construction;
            // moving the spot later does not update it.
            markerSpot.PointForRaycast =  markerSpot.transform.position + new Vector3(0,50,0);
            
            IsActive.Value = wasExploredAtLeastOnce && !WorldObjectMarker.MarkerData.IsPassed.Value;
        }

        public void UpdateDistanceToPlayer(float distanceToPlayer)
        {
            // The cast truncates toward zero, so 12.9 is stored as 12.
            LastDistanceToPlayer = (int) distanceToPlayer;
        }

        public void OnInteractStateIsPossibleUpdate(bool v)
        {
            InteractIsPossible.Value = v;
        }
    }
}
