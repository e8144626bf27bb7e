/*
 * Turns a flag to follow the wind: each frame the flag root's world yaw is set to the current wind
 * angle, while its X and Z angles stay as they were at Start.
 */
using System;
using UnityEngine;
using Weather;

namespace Ship
{
    public class Flag : MonoBehaviour
    {
        [SerializeField] private Transform _flagRoot;

        private WeatherManager _weather;
        private Vector3 _flagRootLocalEulers;

        private void Start()
        {
            // Looked up only once; if no WeatherManager exists, Update returns every frame and the
            // flag keeps its rotation.
            _weather = FindObjectOfType<WeatherManager>();

            _flagRootLocalEulers = _flagRoot.eulerAngles;
        }

        private void Update()
        {
            if (!_weather || _weather.CurrentWind == null)
            {
                return;
            }

            _flagRootLocalEulers.y = _weather.CurrentWind.Angle;

            _flagRoot.rotation = Quaternion.Euler(_flagRootLocalEulers);
        }
    }

    [Serializable]
    public class FlagInfo
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private Color _spriteColor;
        [SerializeField] private Color _backgroundColor;

        public Sprite Sprite => _sprite;
        public Color SpriteColor => _spriteColor;
        public Color BackgroundColor => _backgroundColor;
    }
}
