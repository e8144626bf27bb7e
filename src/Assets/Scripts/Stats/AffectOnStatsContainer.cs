/*
 * Serializable record pairing a stat params asset with Value and UntilValue.
 */
using System;
using UnityEngine;

namespace Stats
{
    [Serializable]
    public class AffectOnStatsContainer
    {
        public StatParams_Base Stat;
        public float Value;
        public float UntilValue;
    }
}
