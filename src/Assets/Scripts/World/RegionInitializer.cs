/*
 * Builds the playable area for one region. Init creates four border objects from one prefab and
 * parks them far away. InitRegion destroys the previous region's markers, places and scales the
 * borders for the new size, and spawns one marker per MarkerData, sorting them into Ships and
 * Islands. ApplyRegion then moves the player ship into the region. Init must run before the other
 * two, and InitRegion before ApplyRegion, because until ApplyRegion the ship waits at a fixed
 * travel position.
 */
namespace World
{
    using System.Collections.Generic;
    using Data;
    using global::Ship;
    using Pathfinding;
    using SaveSystem;
    using Sirenix.Utilities;
    using UniRx;
    using UnityEngine;
    using WorldMap;

    public class RegionInitializer : MonoBehaviour
    {
        [SerializeField] private GameObject _mapBorderPrefab;
        private Transform _root;
        private MarkersSpotsDistanceChecker _distanceCheckerChecker;
        private GridsGenerator _gridsGenerator;
        private MapBorders _mapBorders;

        private PlayerShipMotor _playerShipMotor;
        /// <summary>
        /// Created once in Init and reused for every region; only their position, rotation and
        /// scale change.
        /// </summary>
        private GameObject _north, _south, _west, _east;
        private Resourcer _resourcer;
        private Vector3 _playerShipPositionInRegionOnEnter;
        /// <summary>
        /// Holding spot for the ship while a region is being built; InitRegion jumps the ship here
        /// before spawning markers.
        /// </summary>
        private Vector3 _playerShipPositionInTravel = new Vector3(-20000f, 0f, -20000f);

        public WorldObjectMarker[] MarkersInCurrentRegion { get; private set; }
        public List<WorldObjectMarker> Ships { get; private set; } = new List<WorldObjectMarker>();
        public List<WorldObjectMarker> Islands { get; private set; } = new List<WorldObjectMarker>();

        /// <summary>
        /// Looks up GridsGenerator in the scene and MapBorders on this object, so both must exist,
        /// and tells each border's triggers which side they guard.
        /// </summary>
        public void Init(WorldData worldData,
            MarkersSpotsDistanceChecker distanceCheckerChecker,
            PlayerShipMotor playerShipMotor,
            Resourcer resourcer)
        {
            _distanceCheckerChecker = distanceCheckerChecker;
            _root = this.transform;
            _gridsGenerator = FindObjectOfType<GridsGenerator>();
            _playerShipMotor = playerShipMotor;
            _resourcer = resourcer;
            _mapBorders = GetComponent<MapBorders>();

            _north = Instantiate(_mapBorderPrefab, _root);
            _north.name = "_BorderNorth";
            _north.GetComponentsInChildren<MapBorderTrigger>().ForEach(t => t.SetDirection(global::WorldMap.Direction.North));

            _south = Instantiate(_mapBorderPrefab, _root);
            _south.name = "_BorderSouth";
            _south.GetComponentsInChildren<MapBorderTrigger>().ForEach(t => t.SetDirection(global::WorldMap.Direction.South));

            _west = Instantiate(_mapBorderPrefab, _root);
            _west.name = "_BorderWest";
            _west.GetComponentsInChildren<MapBorderTrigger>().ForEach(t => t.SetDirection(global::WorldMap.Direction.West));

            _east = Instantiate(_mapBorderPrefab, _root);
            _east.name = "_BorderEast";
            _east.GetComponentsInChildren<MapBorderTrigger>().ForEach(t => t.SetDirection(global::WorldMap.Direction.East));

            // All four borders share one far point until InitRegionBorders lays them out.
            _north.transform.position = new Vector3(0, 0, 100000);
            _south.transform.position = new Vector3(0, 0, 100000);
            _west.transform.position = new Vector3(0, 0, 100000);
            _east.transform.position = new Vector3(0, 0, 100000);

            _mapBorders.Init();
        }

        /// <summary>
        /// Reads regionMarkersData in order; an entry whose RelativeToID is not -1 is parented to
        /// the marker already spawned at that index, so a parent must come earlier in the array
        /// than its children.
        /// </summary>
        public void InitRegion(MarkerData[] regionMarkersData, Vector2 regionSize,
            Vector3 playerShipWorldPos, float playerShipRotationY)
        {
            if (MarkersInCurrentRegion != null)
            {
                // Each old marker first destroys its spawned world object, then its own
                // GameObject.
                for (int i = MarkersInCurrentRegion.Length - 1; i >= 0; --i)
                {
                    MarkersInCurrentRegion[i].DestroyWorldObject();
                    Destroy(MarkersInCurrentRegion[i].gameObject);
                }
            }

            // The lists are cleared, not replaced, so anyone holding these references sees the new
            // region's content.
            Ships.Clear();
            Islands.Clear();

            InitRegionBorders(regionSize);

            _playerShipPositionInRegionOnEnter = playerShipWorldPos;
            // The ship leaves the region now and reaches playerShipWorldPos only in ApplyRegion,
            // while its rotation is applied at once.
            _playerShipMotor.JumpToWorldPos(_playerShipPositionInTravel);
            _playerShipMotor.InitRotation(playerShipRotationY);

            List<WorldObjectMarker> markersInCurrentRegion = new List<WorldObjectMarker>();
            for (int markerInd = 0; markerInd < regionMarkersData.Length; ++markerInd)
            {
                List<WorldObjectMarker> spawnTo = null;
                if (WorldObjectIDUtils.IsIsland(regionMarkersData[markerInd].WorldObjectParams.WorldObjectID))
                {
                    spawnTo = Islands;
                }

                // Checked after the island test, so an ID that counts as both ends up only in
                // Ships; an ID that is neither is kept only in the full marker array.
                if (WorldObjectIDUtils.IsShip(regionMarkersData[markerInd].WorldObjectParams.WorldObjectID))
                {
                    spawnTo = Ships;
                }

                // For example, RelativeToID 0 parents this marker to the first entry's marker;
                // Root is written back into the MarkerData itself.
                if (regionMarkersData[markerInd].RelativeToID != -1)
                {
                    WorldObjectMarker parentMarker = markersInCurrentRegion[(int)regionMarkersData[markerInd].RelativeToID];
                    regionMarkersData[markerInd].Root = parentMarker.transform;
                }

                WorldObjectMarker spawnedMarker = SpawnMarker(regionMarkersData[markerInd]);
                spawnedMarker.SetState(MarkerState.Deactivated);
                markersInCurrentRegion.Add(spawnedMarker);
                spawnTo?.Add(spawnedMarker);
            }

            MarkersInCurrentRegion = markersInCurrentRegion.ToArray();
        }

        public void ApplyRegion()
        {
            _playerShipMotor.JumpToWorldPos(_playerShipPositionInRegionOnEnter);
        }

        /// <summary>
        /// Parents a bare GameObject to markerData.Root first and then sets world position and
        /// rotation, so the parent does not offset them.
        /// </summary>
        private WorldObjectMarker SpawnMarker(MarkerData markerData)
        {
            GameObject markerRoot = new GameObject
            {
                name = "Marker_" + markerData.WorldObjectParams.WorldObjectID.ConvertToString()
            };

            markerRoot.transform.SetParent(markerData.Root);

            markerRoot.transform.position = markerData.WorldPos;
            markerRoot.transform.rotation = markerData.WorldRotation;

            WorldObjectMarker worldObjectMarker = markerRoot.AddComponent<WorldObjectMarker>();
            worldObjectMarker.SetMarkerData(markerData);
            worldObjectMarker.SetGridGenerator(_gridsGenerator);
            worldObjectMarker.SetDistanceChecker(_distanceCheckerChecker);
            return worldObjectMarker;
        }

        /// <summary>
        /// Centres the region on world zero. With F as RegionPreset.WorldSizeFactorBorders and
        /// regionSize (200, 100): north sits at z = 50F, south at z = -50F, west at x = -100F and
        /// east at x = 100F.
        /// </summary>
        private void InitRegionBorders(Vector2 regionSize)
        {
            _north.transform.position = new Vector3(0, 0, regionSize.y * RegionPreset.WorldSizeFactorBorders / 2f);
            _south.transform.position = new Vector3(0, 0, -regionSize.y * RegionPreset.WorldSizeFactorBorders / 2f);
            _west.transform.position = new Vector3(-regionSize.x * RegionPreset.WorldSizeFactorBorders / 2f, 0, 0);
            _east.transform.position = new Vector3(regionSize.x * RegionPreset.WorldSizeFactorBorders / 2f, 0, 0);

            // North keeps its instance rotation, while the others get 90, 180 and -90 degrees
            // around Y in local space under _root.
            _east.transform.localRotation = Quaternion.Euler(0, 90f, 0f);
            _south.transform.localRotation = Quaternion.Euler(0, 180f, 0f);
            _west.transform.localRotation = Quaternion.Euler(0, -90, 0f);

            // Only X scale changes, to 0.1 times the scaled side (20F in the example above). Y and
            // Z are copied from south's and east's current scale, so each opposite pair always
            // shares one scale.
            _south.transform.localScale =
                _north.transform.localScale =
                    new Vector3(regionSize.x * RegionPreset.WorldSizeFactorBorders * 0.1f, _south.transform.localScale.y,
                        _south.transform.localScale.z);
            _east.transform.localScale =
                _west.transform.localScale =
                    new Vector3(regionSize.y * RegionPreset.WorldSizeFactorBorders * 0.1f, _east.transform.localScale.y,
                        _east.transform.localScale.z);
        }
    }
}
