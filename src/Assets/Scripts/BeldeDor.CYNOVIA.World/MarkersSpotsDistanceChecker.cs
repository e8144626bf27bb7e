/*
 * Tracks marker spots around the player ship and decides each frame which ones are shown and
 * whether one can be interacted with. AddMarkerSpot registers a spot in a state container that
 * holds the next pending encounter of each selected encounter chain. RemoveMarkerSpot deactivates
 * a spot and drops it, and the same happens when the marker's IsPassed turns true. Init must run
 * before the first Update, because the per-frame check reads the ship and camera transforms it
 * stores. Ship interaction, zone entry and combat start/end events all set interaction state
 * through OnToggleShipInteractPossible.
 */
namespace World
{
    using Combat;
    using Combat.Naval;
    using Data;
    using Encounters;
    using AlvaNex;
    using Quests;
    using global::Ship;
    using Stats;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UnityEngine;

    public class MarkersSpotsDistanceChecker : MonoBehaviour
    {
        /// <summary>
        /// Spots currently tracked, keyed by marker. It is reactive, so observers are told about
        /// additions and removals.
        /// </summary>
        public ReactiveDictionary<WorldObjectMarker, MarkerSpotStateContainer> MarkerSpotsInRegion { get; private set; } = 
            new ReactiveDictionary<WorldObjectMarker, MarkerSpotStateContainer>();
        /// <summary>
        /// Every container added so far. Entries stay here after their spot leaves
        /// MarkerSpotsInRegion, and Clear does not empty this list.
        /// </summary>
        public List<MarkerSpotStateContainer> AllMarkerSpots { get; private set; } = 
            new List<MarkerSpotStateContainer>();
        
        /// <summary>
        /// When true, CheckMarkersSpots activates every spot whatever its distance, occlusion or
        /// quest state.
        /// </summary>
        private bool _showAllMarkers;
        
        [SerializeField]
        private LayerMask _raycastMaskForMarkerSpots;
        
        private Transform _shipTransform;
        private Transform _cameraTransform;

        private ShipInteractor _shipInteractor;
        
        private EncountersHolder _encountersHolder;
        private EncountersData _encountersData;
        
        /// <summary>
        /// Object whose interaction zone the ship entered last; only its marker can become
        /// interactable.
        /// </summary>
        private WorldObjectWithEncounterData _currentWorldObjectWithEncounterDataForInteraction = null;

        public void Init(PlayerShipRefs shipRefs, Transform cameraTransform,
            EncountersHolder encountersHolder, EncountersData encountersData)
        {
            _shipTransform = shipRefs.EntityTransform;
            _shipInteractor = shipRefs.Get<ShipInteractor>();
            // While the current object counts as interacted with, interaction is turned off, and
            // it is turned back on when the flag drops. AddTo ties the subscription to this
            // component's lifetime.
            _shipInteractor.CurrentObjectWasInteracted.Subscribe(x => OnToggleShipInteractPossible(!x)).AddTo(this);

            _cameraTransform = cameraTransform;

            _encountersHolder = encountersHolder;
            _encountersData = encountersData;

            // These are static events, so OnDisable must remove these handlers or they would keep
            // firing on a disabled checker.
            WorldObjectWithEncounterData.OnToggleShipInteractPossible += OnToggleShipInteractPossible;
            WorldObjectWithEncounterData.OnShipInInteractionZone += OnShipInInteractionZone;

            // Combat start hides the interact option and combat end re-enables it, still subject
            // to the checks in OnToggleShipInteractPossible.
            CombatHandler.OnCombatStart += HideInteractPanelOnCombatStart;
            CombatHandler.OnCombatEnd += ShowInteractPanelOnCombatEnd;
        }

        private void OnDisable()
        {
            WorldObjectWithEncounterData.OnToggleShipInteractPossible -= OnToggleShipInteractPossible;
            WorldObjectWithEncounterData.OnShipInInteractionZone -= OnShipInInteractionZone;
            
            CombatHandler.OnCombatStart -= HideInteractPanelOnCombatStart;
            CombatHandler.OnCombatEnd -= ShowInteractPanelOnCombatEnd;
        }

        private void HideInteractPanelOnCombatStart()
        {
            OnToggleShipInteractPossible(false);
        }

        private void ShowInteractPanelOnCombatEnd()
        {
            OnToggleShipInteractPossible(true);
        }
        
        private void OnShipInInteractionZone(WorldObjectWithEncounterData worldObjectWithEncounterData)
        {
            _currentWorldObjectWithEncounterDataForInteraction = worldObjectWithEncounterData;

            ActivateInteractActionButton(worldObjectWithEncounterData);
            
            // Unity's bool conversion makes a null or destroyed object count as false, so it
            // disables interaction, and so does an already passed marker.
            OnToggleShipInteractPossible((worldObjectWithEncounterData) &&
                                         !worldObjectWithEncounterData.WorldObjectMarker.MarkerData.IsPassed.Value);
        }

        private void ActivateInteractActionButton(WorldObjectWithEncounterData worldObjectWithEncounterData)
        {
            _currentWorldObjectWithEncounterDataForInteraction = worldObjectWithEncounterData;
        }

        /// <summary>
        /// Recomputes the flag for every tracked spot. Because markers are unique keys, at most one
        /// spot, the current object's, can come out true, and all others are switched off.
        /// </summary>
        private void OnToggleShipInteractPossible(bool v)
        {
            foreach (var pair in MarkerSpotsInRegion)
            {
                // Example: v true, current object set, its marker equal to this key and not passed
                // gives true. Any false term, such as a passed marker or a different key, gives
                // false.
                var shouldPossible = v &&
                    _currentWorldObjectWithEncounterDataForInteraction&&
                    _currentWorldObjectWithEncounterDataForInteraction.WorldObjectMarker == pair.Key &&
                    !_currentWorldObjectWithEncounterDataForInteraction.WorldObjectMarker.MarkerData.IsPassed.Value;
                pair.Value.OnInteractStateIsPossibleUpdate(shouldPossible);
            }
        }

        public void Clear()
        {
            // Unity's Destroy takes effect at the end of the frame, so the containers and spots
            // can still be used in the removal loop below.
            foreach (var markerSpotStateContainer in MarkerSpotsInRegion)
                Destroy(markerSpotStateContainer.Value.MarkerSpot.gameObject);

            // Walks backwards by index because RemoveMarkerSpot shrinks the dictionary during the
            // loop. Each removal also sets the container inactive.
            for (int i = MarkerSpotsInRegion.Count - 1; i >= 0; i--) 
                RemoveMarkerSpot(MarkerSpotsInRegion.ElementAt(i).Key);

            MarkerSpotsInRegion.Clear();
        }
        
        /// <summary>
        /// Per-frame visibility pass; it relies on Init having set the ship and camera transforms.
        /// </summary>
        private void Update()
        {
            CheckMarkersSpots();
        }

        public void AddMarkerSpot(WorldObjectMarker marker, MarkerSpot markerSpot, bool wasExploredAtLeastOnce)
        {
            // A marker that is already tracked is ignored, so the first spot registered for a
            // marker stays.
            if (MarkerSpotsInRegion.ContainsKey(marker))
                return;
            
            var encountersProgress = new List<EncounterCompletionStateWrapper>();
            var worldObjectWithEncounterData = marker.WorldObjectParams.WorldObjectPrefab as WorldObjectWithEncounterData;
            
            // Only markers whose prefab carries encounter data get progress entries; all others
            // get an empty list.
            if (worldObjectWithEncounterData != null && worldObjectWithEncounterData.EncountersData)
            {
                var entry = _encountersHolder.EncounterDataEntries[marker.MarkerData];

                // SelectedPointsIDs and SelectedChainsIDs are parallel lists. Index i picks one
                // chain at one point, and FeaturesStates[i] and EncountersCompletionStates[i]
                // belong to that same pair.
                for (var i = 0; i < entry.SelectedPointsIDs.Count; i++)
                {
                    var encounterPointID = entry.SelectedPointsIDs[i];
                    var encounterChainID = entry.SelectedChainsIDs[i];

                    var indexOfNextEncounterToPlay = entry.GetNextEncounterToPlayID((byte) i).Value;
                    // A chain whose next index has reached FeaturesStates[i].Length is finished
                    // and adds nothing. For example, with length 3, a next index of 3 is skipped
                    // and a next index of 1 adds the chain's second encounter.
                    if (indexOfNextEncounterToPlay < entry.FeaturesStates[i].Length)
                    {
                        var encountersPoint = worldObjectWithEncounterData.EncountersData.EncounterIslandPoints[encounterPointID];
                        EncounterChain encountersChain = encountersPoint.EncounterChains[encounterChainID];
                        var encountersData = encountersChain.Encounters[indexOfNextEncounterToPlay];
                        // Looks up the encounter's parameters by matching EncounterID in the
                        // global encounters data.
                        var encounterParams = _encountersData.Encounters.Find(t => t.EncounterID == encountersData.EncounterID);

                        encountersProgress.Add(new EncounterCompletionStateWrapper(
                            entry.EncountersCompletionStates[i], encounterParams));
                    }
                }
            }
            
            var markerSpotStateContainer = new MarkerSpotStateContainer(
                markerSpot, marker, encountersProgress, wasExploredAtLeastOnce);
            
            // Binding the quest scenario lets CheckMarkersSpots hide the spot while that quest is
            // not active.
            markerSpot.BindQuestScenarioID(marker.MarkerData.QuestScenarioID);
            
            MarkerSpotsInRegion.Add(marker, markerSpotStateContainer);
            
            // The subscription lasts as long as the marker object; once IsPassed is true, the spot
            // is removed from tracking.
            marker.MarkerData.IsPassed.Subscribe(x => OnMarkerPassedStateChanged(marker, x)).AddTo(marker);
            
            if(!AllMarkerSpots.Contains(markerSpotStateContainer))
                AllMarkerSpots.Add(markerSpotStateContainer);
        }
        
        private void OnMarkerPassedStateChanged(WorldObjectMarker marker, bool isPassed)
        {
            if (isPassed) 
                RemoveMarkerSpot(marker);
        }

        public void RemoveMarkerSpot(WorldObjectMarker marker)
        {
            if (!MarkerSpotsInRegion.ContainsKey(marker))
                return; 
            
            // The spot is deactivated before removal, because CheckMarkersSpots stops updating it
            // afterwards and would otherwise leave its last active state in place.
            MarkerSpotsInRegion[marker].IsActive.Value = false;
            MarkerSpotsInRegion.Remove(marker);
        }

        /// <summary>
        /// A spot is active when it is within its visibility distance, not occluded, its world
        /// object is instantiated and any bound scenario quest is active; _showAllMarkers overrides
        /// all of these.
        /// </summary>
        private void CheckMarkersSpots()
        {
            foreach (var pair in MarkerSpotsInRegion)
            {
                var distanceToPlayer = Vector3.Distance(_shipTransform.position, pair.Value.MarkerSpot.transform.position);
                var visibilityDistance = MarkerSpotDistances.GetDistance(pair.Value.MarkerSpot.MarkerSpotVisibilityID);

                // True only for spots bound to a scenario quest that is currently not active;
                // spots without a bound quest are never hidden by this.
                var questScenarioBoundToSpotIsNotActive = pair.Value.MarkerSpot.IsScenarioQuestBoundToSpot &&
                    !QuestsAccessor.ActivationStateScenarioQuest(pair.Value.MarkerSpot.BoundQuestScenarioID);

                var visibleInDistance = distanceToPlayer < visibilityDistance;
                // Casts a ray from the camera toward the spot's raycast point against the mask,
                // ignoring triggers. The ray length is the ship-to-spot distance, not the
                // camera-to-spot distance. Spots out of range skip the raycast and count as not in
                // shadow, but visibleInDistance still keeps them inactive.
                var notInShadow = !(visibleInDistance &&
                                  Physics.Raycast(_cameraTransform.position,
                                      (pair.Value.MarkerSpot.PointForRaycast - _cameraTransform.position).normalized,
                                      distanceToPlayer,
                                      _raycastMaskForMarkerSpots,
                                      QueryTriggerInteraction.Ignore));
                // The marker's world object is null until it has been instantiated, and that keeps
                // the spot hidden.
                var wasInstantiated = pair.Key.WorldObject.Value != null;


                pair.Value.IsActive.Value = _showAllMarkers || (visibleInDistance && notInShadow && wasInstantiated
                                                                                  && !questScenarioBoundToSpotIsNotActive);
                
                // The first activation marks both the container and its marker as explored, and
                // does so only once.
                if (!pair.Value.WasExploredAtLeastOnce && pair.Value.IsActive.Value)
                {
                    pair.Value.WasExploredAtLeastOnce = true;
                    
                    pair.Value.WorldObjectMarker.SetExploredState(true);
                }
                
                // The distance is passed on every frame, whether or not the spot is active.
                pair.Value.UpdateDistanceToPlayer(distanceToPlayer);
            }
        }
    }
}
