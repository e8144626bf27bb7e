/*
 * Base for behaviours that tilt the ship from the water level gap between two opposite quadrants.
 * Awake finds FloatingData above it. Start lets the subclass pick the two quadrant types and looks
 * them up. On each unpaused frame, Update computes the angle, scales it by Equilibrium and hands
 * it to Apply.
 */
using System;
using UnityEngine;

namespace Ship.Buoyancy
{
    public abstract class RollPitchBase : BuoyancyBehaviour
    {
        [SerializeField] 
        private Settings _settings;
        
        protected FloatingData FloatingDataRef;

        private QuadrantType _quadrantTypePositive;
        private QuadrantType _quadrantTypeNegative;
        
        private Quadrant _quadrantPositive;
        private Quadrant _quadrantNegative;
        
        protected float _angle;

        private float _waterLevelDifference;
        private float _waterAngle;
        
        [Serializable]
        private struct Settings
        {
            /// <summary>
            /// Share of the water angle that is passed on: 0.5 halves it.
            /// </summary>
            [Range(0f, 1f)]
            public float Equilibrium;
            /// <summary>
            /// Span the level gap is measured across; the minimum keeps the division defined.
            /// </summary>
            [Min(.1f)]
            public float BoatDimension;
        }

        public abstract void Apply(float angle);
        public abstract void SetQuadrantsTypes(ref QuadrantType quadrantTypePositive, ref QuadrantType quadrantTypeNegative);
        
        private void Awake()
        {
            FloatingDataRef = GetComponentInParent<FloatingData>();
        }

        public void Start()
        {
            SetQuadrantsTypes(ref _quadrantTypePositive, ref _quadrantTypeNegative);
            _quadrantPositive = FloatingDataRef.GetQuadrant(_quadrantTypePositive);
            _quadrantNegative = FloatingDataRef.GetQuadrant(_quadrantTypeNegative);
        }
        
        public void Update()
        {
            if (MonoSingleton<GameTimeManager>.Me == null || MonoSingleton<GameTimeManager>.Me.GameIsPaused)
            {
                return;
            }
            
            _angle = CalculateTargetAngle();
            Apply(_angle * _settings.Equilibrium);
        }

        private float CalculateTargetAngle()
        {
            _waterLevelDifference = _quadrantNegative.AverageWaterLevel() - _quadrantPositive.AverageWaterLevel();
            // If the negative side is 1 higher than the positive with a span of 2, acos(0.5) =
            // 60°, so the result is −30°; equal levels give 0°.
            _waterAngle = Mathf.Acos(Mathf.Clamp(_waterLevelDifference / _settings.BoatDimension, -1f, 1f));
            return 90f / 90 * _waterAngle * Mathf.Rad2Deg - 90;
        }
    }
}
