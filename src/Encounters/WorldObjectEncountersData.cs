/*
 * Asset describing one world object's encounter screen: whether it is an event, the min and max
 * point counts, the background, the ship's canvas position and the island points. Its setters
 * write the ship and point canvas positions back into the asset.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Encounters
{
    [CreateAssetMenu(menuName = "Encounters/Encounter data")]
    public class WorldObjectEncountersData : ScriptableObject
    {
        [SerializeField] bool _isEvent;
        /// <summary>
        /// x is the minimum and y the maximum point count; OnMinMaxPointsChanged keeps both within
        /// 1 and the number of points.
        /// </summary>
        [SerializeField] protected Vector2Int _minMaxPoints = Vector2Int.one;
        [SerializeField] protected Sprite _bgSprite;
        [SerializeField] Vector3 _shipPosOnCanvas;
        [SerializeField] IslandEncounterPoint[] _encounterIslandPoints;

        public bool IsEvent => _isEvent;
        public Vector2Int MinMaxPoints => _minMaxPoints;
        public Sprite BgSprite => _bgSprite;
        public Vector3 ShipPosOnCanvas => _shipPosOnCanvas;
        public IslandEncounterPoint[] EncounterIslandPoints => _encounterIslandPoints;

        public void UpdateShipPositionOnCanvas(Vector3 pos)
        {
            _shipPosOnCanvas = pos;
        }

        public void UpdatePointPositionOnCanvas(Vector3 pos, int pointID)
        {
            // pointID must be a valid index into _encounterIslandPoints.
            _encounterIslandPoints[pointID].UpdatePositionOnCanvas(pos);
        }

        IslandEncounterPoint AddPoint()
        {
            // Names the new point after the current count and does not add it to the array.
            return new IslandEncounterPoint($"Point {_encounterIslandPoints.Length}");
        }

        void RemovePoint(int index)
        {
            // Always keeps at least one point, then renumbers the remaining names. For example,
            // removing Point 1 of three renames the old Point 2 to "Point 1".
            if (_encounterIslandPoints.Length == 1) return;

            List<IslandEncounterPoint> points = _encounterIslandPoints.ToList();
            points.RemoveAt(index);
            for (int i = 0; i < points.Count; i++)
            {
                points[i].SetName($"Point {i}");
            }
            _encounterIslandPoints = points.ToArray();
        }

        protected void OnMinMaxPointsChanged()
        {
            // Example: with 3 points, x = 0 becomes 1 and y = 5 becomes 3. Each bound is clamped
            // on its own, so x is not forced to stay at or below y.
            _minMaxPoints.x = Mathf.Clamp(_minMaxPoints.x, 1, _encounterIslandPoints.Length);
            _minMaxPoints.y = Mathf.Clamp(_minMaxPoints.y, 1, _encounterIslandPoints.Length);
        }
    }
}
