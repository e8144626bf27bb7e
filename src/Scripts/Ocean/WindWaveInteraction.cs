/*
 * Holds the settings and state for linking weather wind to the ocean waves: transition time, angle
 * offset and inversion, a fallback wind and a debug override. On Start it falls back to the
 * configured null wind when no wind reference is set, makes the last wind equal the current one,
 * and calls SetWind between them with a factor of 1.
 */
using System;
using Crest;
using UnityEngine;
using Weather;
using Wind = Weather.Wind;

namespace Ocean 
{
    public class WindWaveInteraction : MonoBehaviour
    {
        [SerializeField] private TimeProvider _timeProvider;
        [SerializeField] private Settings _settings;
        
        [Serializable]
        private struct Settings
        {
            /// <summary>
            /// The transition time has a lower bound of 0.1.
            /// </summary>
            [UnityEngine.Min(0.1f)]
            public float transitionTime;
            
            public float windAngleOffset;
            
            public bool invertWindAngle;
            public Wind nullWind;
            
            [Header("Debug")]
            public bool useDebugWind;
            public Wind debugWind;
        }

        private Wind _windRef;
        
        private void OnEnable()
        {
        }

        private void Start()
        {
            // Without a wind reference, the wind set as nullWind in the inspector is used.
            if (_windRef == null) _windRef = _settings.nullWind;
            _lastWind = _currentWind;
            // Both arguments are the same wind, and the factor of 1 marks a finished transition.
            SetWind(_lastWind, _currentWind, 1);
        }
        
        private void Update()
        {
        }

        private void Init()
        {
        }
        
        private Wind _lastWind;
        private Wind _currentWind;
        
        private bool _inTransition;

        private void SetWind(Wind fromWind, Wind toWind, float f)
        {
            
        }

    }    
}
