/*
 * WindItem pairs a Wind with its duration in minutes for the WeatherManager queue. Wind holds a
 * fixed strength and a settable direction vector. Angle is given at construction and recomputed by
 * UpdateAngle from the vector.
 */
using UnityEngine;

namespace Weather
{
    public class WindItem
    {
        public Wind Wind { get; set; }
        public int DurationMinutes { get; set; }
    }
    
    [System.Serializable]
    public class Wind
    {
        [SerializeField] private float _strength;

        public float Strength => _strength;
        public Vector3 Vector { get; set; }
        public float Angle { get; private set; }
        public int Direction { get; private set; }
        public WindType Type { get; private set; } = WindType.STRONG;
        
        public Wind(float strength, Vector3 vector, float angle)
        {
            _strength = strength;
            Vector = vector;
            Angle = angle;
        }

        public void UpdateAngle()
        {
            // Takes the vector's yaw in degrees: forward gives 0 and Vector3.right gives 90.
            Angle = Quaternion.LookRotation(Vector).eulerAngles.y;
        }
    }
}
