/*
 * Gives a point-of-interest slot its spawn hierarchy: Init builds a rotatable spawn root under the
 * slot and an interact-zone root under that spawn root, and both are exposed read-only for
 * spawning code.
 */
using UnityEngine;

namespace World
{
    public class Island_POI_Slot_Entry : MonoBehaviour
    {
        [SerializeField] private Transform _slotTransform;
        [SerializeField] private Transform _rootForSpawn;
        [SerializeField] private Transform _interactZoneTransform;

        public Transform RootForSpawn => _rootForSpawn;
        public Transform InteractZoneTransform => _interactZoneTransform;

        public void Init()
        {
            _slotTransform = transform;
            _rootForSpawn = new GameObject("RootForSpawn (You can ONLY rotate this)").transform;
            _rootForSpawn.SetParent(transform);
            _interactZoneTransform = new GameObject("RootInteractZone").transform;
            // Because the interact-zone root is parented to the spawn root rather than to the
            // slot, rotating the spawn root also carries the interact zone around.
            _interactZoneTransform.SetParent(_rootForSpawn);
        }
    }
}
