/*
 * Component that keeps a serialized threshold and factor, plus a private last value.
 */
using System;
using UnityEngine;

namespace Ship.Buoyancy
{
    public class ValueInertia : MonoBehaviour
    {
        [SerializeField] 
        private Settings _settings;

        [Serializable]
        private struct Settings
        {
            public float threshold;
            public float factor;
        }

        private float _last;
        
        private void Update()
        {
        }
    }
}
