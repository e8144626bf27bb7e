/*
 * Holds inspector settings for a mizzen rotation: a maximum angle, a default value, a main-low
 * sail parameter object, and transforms for the rotation point holder and the sail.
 */
using System;
using Interactables;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using Ship.Sails;
using Sirenix.Serialization;
using UnityEngine.Profiling;

namespace Ship
{
    public class MizzenRotation : MonoBehaviour
    {
        
        [Header("Properties")] 
        [SerializeField] private float _maxAngle;
        [SerializeField] private float _default;
        [SerializeField] private SailParams_MainLow _sail;
        

        /// <summary>
        /// Both headers are drawn above mizzenRotationPointHolder in the inspector.
        /// </summary>
        [Header("Output")] 
        [Header("Interactable Object")]

        public Transform mizzenRotationPointHolder;
        public Transform sailTr;
        bool _enableLerpToPos = false;

        private void Start()
        {

        }

        private Vector3 _euler = Vector3.zero;

    }
}
