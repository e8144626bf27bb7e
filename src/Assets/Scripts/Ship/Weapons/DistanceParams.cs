/*
 * Inspector-set pair of a distance and an integer accuracy modifier, exposed read-only.
 */
using System;
using UnityEngine;

namespace ShipShooting
{
    [Serializable]
    public class DistanceParams
    {
        public float Distance => _distance;
        public int AccuracyModifier => _accuracyModifier;

        [SerializeField] private float _distance;
        [SerializeField] private int _accuracyModifier;
    }
}
