/*
 * Holds one group of ship sample points: inspector offsets, their world positions, and parallel
 * per-point arrays of water heights, ground heights and water levels that FloatingData fills. Init
 * must run before any other use, since it sizes every array to the offset count.
 */
using System;
using UnityEngine;

namespace Ship.Buoyancy
{
    [Serializable]
    public class Quadrant
    {
        [SerializeField] 
        private QuadrantType _quadrantType;

        [SerializeField] 
        private Color _gizmoColor;

        [SerializeField] 
        private Vector3[] _localOffsets;

        public QuadrantType QuadrantType => _quadrantType;
        public Vector3[] Positions { get; private set; }

        public float[] WaterHeights { get; set; }
        public float[] GroundHeights { get; set; }
        public float[] WaterLevels { get; set; }

        public float MaxGroundLevel { get; set; }

        public int Hashcode { get; private set; }

        private bool _isInitialized;

        public void Init()
        {
            Positions = new Vector3[_localOffsets.Length];
            WaterHeights = new float[_localOffsets.Length];
            GroundHeights = new float[_localOffsets.Length];
            WaterLevels = new float[_localOffsets.Length];
            
            // The instance hash code serves as this quadrant's id in ocean queries.
            Hashcode = GetHashCode();

            _isInitialized = true;
        }
        
        public void RecalculateGlobalPositions(Transform target)
        {
            for (int i = 0; i < Positions.Length; i++)
            {
                // Only the target's yaw rotates the offsets, so the points stay level when the
                // ship pitches or rolls.
                Positions[i] = target.position + Quaternion.Euler(0f, target.eulerAngles.y, 0f) * _localOffsets[i];
            }
        }

        public float AverageWaterLevel()
        {
            if (!_isInitialized)
            {
                // Before Init there are no arrays, so 0 is returned.
                return 0; 
            }

            float avrSum = 0;

            for(int i = 0; i < WaterLevels.Length; i++)
            {
                avrSum += WaterLevels[i];
            }

            // With no offsets this is 0/0, giving NaN.
            return avrSum / WaterLevels.Length;
        }
        
        public float AverageGroundLevel()
        {
            if (!_isInitialized)
            {
                return 0; 
            }

            float avrSum = 0;

            // Reset on each call, so MaxGroundLevel is only current after this runs; with no
            // points it stays float.MinValue. Heights 1, 3 and 2 give an average of 2 and a
            // maximum of 3.
            MaxGroundLevel = float.MinValue;

            for (int i = 0; i < GroundHeights.Length; i++)
            {
                if (MaxGroundLevel < GroundHeights[i])
                {
                    MaxGroundLevel = GroundHeights[i];
                }
                
                avrSum += GroundHeights[i];
            }

            return avrSum / GroundHeights.Length;
        }
    }
}
