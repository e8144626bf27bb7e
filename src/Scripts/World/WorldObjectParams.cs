/*
 * Serializable parameters that tie a WorldObjectID to its prefab and to the scene reference the
 * marker spawns from, plus a wrapper holding encounter selection and state lists. The constructor
 * sets only the id. The prefab and scene come from serialization, and the prefab can also be set
 * through InjectPrefab. WorldInitializer casts the prefab to read encounter data when it builds
 * markers.
 */
using UnityEngine;

namespace World
{
    [System.Serializable]
    public class WorldObjectParams
    {
        [SerializeField] private WorldObjectID worldObjectID;
        public WorldObjectID WorldObjectID => worldObjectID;
        [SerializeField] private WorldObject _prefab;
        public WorldObject WorldObjectPrefab => _prefab;

        /// <summary>
        /// Replaces the serialized prefab reference at runtime.
        /// </summary>
        public void InjectPrefab(WorldObject worldObject)
        {
            _prefab = worldObject;
        }
        
        [SerializeField] private SceneReference _scenePrefab;
        public SceneReference SceneReference => _scenePrefab;

        public WorldObjectParams(WorldObjectID id)
        {
            worldObjectID = id;
        }
    }

    [System.Serializable]
    public class WorldObjectParamsWithEncounterData : WorldObjectParamsWrapper
    {
        
        /// <summary>
        /// Every list starts empty rather than null.
        /// </summary>
        public System.Collections.Generic.List<byte> SelectedPointsIDs { get; set; } = new System.Collections.Generic.List<byte>();
        public System.Collections.Generic.List<byte> SelectedChainsIDs { get; set; } = new System.Collections.Generic.List<byte>();
        public System.Collections.Generic.List<byte> NextEncountersToPlayIDs { get; set; } = new System.Collections.Generic.List<byte>();
        public System.Collections.Generic.List<int[]> FeaturesState { get; set; } = new System.Collections.Generic.List<int[]>();
        public System.Collections.Generic.List<int[]> AttitudesState { get; set; } = new System.Collections.Generic.List<int[]>();
        public System.Collections.Generic.List<int[]> AttemptssState { get; set; } = new System.Collections.Generic.List<int[]>();
    }
}
