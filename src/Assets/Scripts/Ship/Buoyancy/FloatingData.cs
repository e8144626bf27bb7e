/*
 * Samples water and ground heights at a ship's sample points, grouped into quadrants, and keeps
 * per-quadrant averages and maxima for buoyancy behaviours to read. Nothing runs until Init has
 * prepared every quadrant. Each Update then moves the points with the transform, queries the Crest
 * ocean, raycasts down for ground, and turns the samples into levels and averages. Readers
 * therefore see the values of the latest frame.
 */
using System.Linq;
using Crest;
using UnityEngine;

namespace Ship.Buoyancy
{
    public class FloatingData : MonoBehaviour
    {
        [Min(0.0001f)] 
        public float MinWaterLength = 15;
        public LayerMask GroundMask;
        
        [SerializeField] 
        private float _gizmoRadius = 0.5f;
        [SerializeField] 
        private bool _drawSampleNodes;
        
        [SerializeField] 
        private Quadrant[] _quadrants;

        private bool _isInitialized;
        /// <summary>
        /// First throws when no quadrant has the requested type, so each queried type must be set
        /// up in the inspector.
        /// </summary>
        public Quadrant GetQuadrant(QuadrantType type) => _quadrants.First(t => t.QuadrantType == type);
        private float AverageGroundLevel { get; set; }
        public float AverageGlobalGroundLevel => AverageGroundLevel;

        public void Init()
        {
            foreach (Quadrant quadrant in _quadrants)
            {
                quadrant.Init();
            }

            _isInitialized = true;
        }

        private void Update()
        {
            if(!_isInitialized)
            {
                return;
            }

            foreach (Quadrant quadrant in _quadrants)
            {
                quadrant.RecalculateGlobalPositions(transform);
            }

            SampleOcean();
            SampleGround();
            UpdateStatistics();
        }

        private void SampleOcean()
        {
            if (!OceanRenderer.Instance)
            {
                return;
            }

            foreach (Quadrant quadrant in _quadrants)
            {
                // Each quadrant queries under its own hash code, and the results land in its
                // WaterHeights; a failed retrieval only logs a warning.
                var status = OceanRenderer.Instance.CollisionProvider.Query(quadrant.Hashcode, MinWaterLength,
                    quadrant.Positions, quadrant.WaterHeights, null, null);

                if (!OceanRenderer.Instance.CollisionProvider.RetrieveSucceeded(status))
                {
                    Debug.LogWarning("Couldn't retrieve ocean heights!");
                }
            }
        }
        
        private void SampleGround()
        {
            var rayAddPos = Vector3.zero;

            foreach (Quadrant quadrant in _quadrants)
            {
                for (int i = 0; i < quadrant.Positions.Length; i++)
                {
                    quadrant.GroundHeights[i] = 0.0f;
                    // Rays start 321 units above each point, and ground height is the origin
                    // height minus the hit distance: a point at 2 with a hit after 330 gives −7.
                    // Without a hit the height stays 0.
                    rayAddPos.y = 321.0f;
                    if (Physics.Raycast(quadrant.Positions[i] + rayAddPos, Vector3.down, out RaycastHit hit, Mathf.Infinity, GroundMask.value))
                    {
                        quadrant.GroundHeights[i] = quadrant.Positions[i].y + rayAddPos.y - hit.distance;
                    }
                }
            }
        }

        private void UpdateStatistics()
        {
            // Returning here without an ocean also skips refreshing the ground average and
            // maximum.
            if (!OceanRenderer.Instance)
            {
                return;
            }
            
            foreach (Quadrant quadrant in _quadrants)
            {
                for (int i = 0; i < quadrant.Positions.Length; i++)
                {
                    // Adding SeaLevel turns each sampled height into a world water level.
                    quadrant.WaterLevels[i] = quadrant.WaterHeights[i] + OceanRenderer.Instance.SeaLevel;
                }
            }
            
            float avrSum = 0;

            foreach (Quadrant quadrant in _quadrants)
            {
                // This call also refreshes each quadrant's MaxGroundLevel, which MaxGroundLevelAt
                // reports.
                avrSum += quadrant.AverageGroundLevel();
            }

            // With no quadrants this is 0/0, giving NaN.
            AverageGroundLevel = avrSum / _quadrants.Length;
        }

        public float WorldAverageWaterLevelAt(QuadrantType quadrantType) => GetQuadrant(quadrantType)?.AverageWaterLevel() ?? default;
        
        public float MaxGroundLevelAt(QuadrantType quadrantType) => GetQuadrant(quadrantType)?.MaxGroundLevel ?? default;
    }
}
