/*
 * Holds the spawn data for one world-object marker: its parameters, world pose, POI interact-zone
 * offset, quest scenario, parent root and IDs. It also holds explored and passed flags as UniRx
 * reactive properties, so observers can follow changes. Every value is set once by the
 * constructor, and only Root stays publicly settable. IsExplored and IsPassed can change through
 * their Value.
 */
using Ship;
using Sirenix.Serialization;
using UniRx;
using UnityEngine;

namespace World
{
    public class MarkerData
    {
        public string Name { get; private set; }
        public WorldObjectParams WorldObjectParams { get; private set; }
        public Vector3 WorldPos { get; private set; }
        public Quaternion WorldRotation { get; private set; }
        public Vector3 PoiInteractZoneLocalPos { get; private set; }
        /// <summary>
        /// The only property with a public setter, so it can be re-parented after construction.
        /// </summary>
        public Transform Root { get; set; }
        public short GlobalID { get; private set; }
        public short RelativeToID { get; private set; }
        /// <summary>
        /// Both flags are created with their instances and are only set through Value, so
        /// subscribers keep one property per marker.
        /// </summary>
        public ReactiveProperty<bool> IsExplored { get; private set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsPassed { get; private set; } = new ReactiveProperty<bool>();
        public Quests.QuestScenarioID QuestScenarioID { get; private set; }

        public MarkerData(
            WorldObjectParams worldObjectParams,
            Vector3 worldPos,
            Quaternion worldRotation,
            Vector3 poiInteractZoneLocalPos,
            Quests.QuestScenarioID questScenarioID, 
            Transform root,
            short globalID, 
            short relativeToID,
            bool isExplored,
            bool isPassed)
        {
            // The name comes from the world object's ID, not from any passed-in name.
            Name = worldObjectParams.WorldObjectID.ConvertToString();
            WorldObjectParams = worldObjectParams;
            WorldPos = worldPos;
            WorldRotation = worldRotation;
            PoiInteractZoneLocalPos = poiInteractZoneLocalPos;
            QuestScenarioID = questScenarioID;
            Root = root;
            GlobalID = globalID;
            RelativeToID = relativeToID;
            // Setting Value here means early subscribers get the initial state.
            IsExplored.Value = isExplored;
            IsPassed.Value = isPassed;
        }
    }
}
