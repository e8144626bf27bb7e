/*
 * Runtime state of one sail, built from its params asset: a deployed fraction from 0 to 1 in a
 * UniRx ReactiveProperty, so others can react to changes, plus factors derived from it. The
 * forward factor is the deployed fraction times the asset's maximum. The power factor samples the
 * asset's curve by the angle between the wind and the ship's horizontal forward. Subclasses may
 * override the polish hooks.
 */
using UniRx;
using UnityEngine;

namespace Ship.Sails
{
    public class Sail 
    {
        public ReactiveProperty<float> DeployedState { get; private set; } = new ReactiveProperty<float>();

        protected SailParams_Base _sailParams;
        public SailParams_Base SailParamsBase => _sailParams;

        public Sail(SailParams_Base sailParams)
        {
            _sailParams = sailParams;
        }
        
        public void SetDeployedState(float value)
        {
            // Setting and then clamping can notify subscribers twice: 1.5 is published first, then
            // 1.
            DeployedState.Value = value;
            DeployedState.Value = Mathf.Clamp01(DeployedState.Value);
        }

        public float CurrentForwardSpeedFactor()
        {
            return ForwardSpeedFactorPolish(DeployedState.Value * _sailParams.MaxForwardSpeedFactorOnDeployed);
        }
        
        public float CurrentTurnSpeedFactor(Vector3 windDirection, Transform shipTransform)
        {
            return 0;
        }
        
        protected virtual float TurnSpeedFactorPolish(float v)
        {
            return v;
        }

        public float WindToSailEuler(Vector3 windDirection, Transform ShipTransform)
        {
            return Vector3.Angle(windDirection, SailForwardProjected(ShipTransform));
        }
        
        protected Vector3 SailForwardProjected(Transform shipTransform)
        {
            return Vector3.ProjectOnPlane(shipTransform.forward, Vector3.up);
        }

        protected virtual float ForwardSpeedFactorPolish(float v)
        {
            return v;
        }

        public float GetSailPowerFactor(Vector3 windDirection, Transform shipTransform)
        {
            float angleDiff = WindToSailEuler(windDirection, shipTransform);
            // Angles run from 0 to 180, so the curve is sampled from 0 to 1.8: 90° reads it at
            // 0.9.
            return _sailParams.Curve.Evaluate(angleDiff * .01f);
        }
    }

    public class SailMizzen : Sail
    {
        public SailMizzen(SailParams_Base sailParams) : base(sailParams)
        {
            _sailParams = sailParams;
        }
    }
}
