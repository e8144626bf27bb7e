/*
 * Holds an inspector-assigned MarkerSpot prefab and follow Transform, exposing both read-only to
 * other components.
 */
using World;
using UnityEngine;

namespace Ship
{
    public class DynamicMarkerSpotSpawnParams : MonoBehaviour
    {
        [SerializeField] private MarkerSpot _markerSpotPrefab;
        [SerializeField] private Transform _followTransform;
        
        public MarkerSpot MarkerSpotPrefab => _markerSpotPrefab;
        public Transform FollowTransform => _followTransform;
    }
}
