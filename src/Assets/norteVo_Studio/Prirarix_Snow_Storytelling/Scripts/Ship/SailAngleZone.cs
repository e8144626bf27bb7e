/*
 * Turns an angle into a factor by sampling a curve at its absolute value over 180: −90° reads 0.5.
 */
using System;
using UnityEngine;
using UniRx;

namespace Ship.Sails
{
    [Serializable]
    public class SailAngleZone
    {
        [SerializeField]
        private AnimationCurve _curve;

        public float GetFactor(float eulerAngle)
        {
            return _curve.Evaluate(Mathf.Abs(eulerAngle) / 180f);
        }
    }
}
