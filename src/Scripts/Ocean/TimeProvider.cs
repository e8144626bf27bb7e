/*
 * Time source for the Crest ocean that builds its own clock from the game's time manager. If the
 * GameTimeManager singleton exists, its clamped delta is used; otherwise Unity's frame delta is
 * used.
 */
using Crest;
using UnityEngine;

namespace Ocean
{
    public class TimeProvider : TimeProviderBase
    {
        public override float CurrentTime   => _time;
        public override float DeltaTime     => MonoSingleton<GameTimeManager>.Me?.DeltaTimeClamped ?? Time.deltaTime;
        private float _time;
        
        public override float DeltaTimeDynamics => DeltaTime;

        public void Update()
        {
            // Current time is the running sum of these deltas, so the ocean clock follows the
            // game's clamped time and not Unity's raw time.
            _time += DeltaTime;
        }
    }
}
