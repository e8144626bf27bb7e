/*
 * Runs a one-shot overturn sequence for the object it sits on. While the game is not paused and
 * the sequence has not started, Update reads the transform's roll and starts the sequence once the
 * roll reaches a threshold; Play starts it directly. Starting records the start time and which
 * side the roll leans to, then deactivates one set of objects. Later frames turn elapsed time into
 * progress, and after a full duration a second set of objects is reactivated. The started and
 * finished flags are never cleared, so the sequence runs at most once per instance.
 */
using System;
using Ship.Buoyancy;
using UnityEngine;

namespace Ship
{
    public class OverturnSequence : BuoyancyBehaviour
    {
        [SerializeField] private FloatingBody floatingBody;
        [SerializeField] private Settings _settings;

        private Transform _target;
        /// <summary>
        /// Both flags are serialized, so they show in the inspector; if _finished is set there,
        /// Update skips all work.
        /// </summary>
        [SerializeField] private bool _started;
        [SerializeField] private bool _finished;
        private float _timer;
        private float _direction;

        [Serializable] private struct Settings
        {
            public GameObject[] BehavioursToMute;
            public GameObject[] BehavioursToUnmute;
            public float RollToTrigger;
            public float SequenceDuration;
            public AnimationCurve Curve;
        }

        private void Start()
        {
            _target = transform;
        }

        private void Update()
        {
            if (MonoSingleton<GameTimeManager>.Me.GameIsPaused)
            {
                return;
            }

            if (_finished) return;

            if (!_started)
            {
                float roll = _target.eulerAngles.z;
                // eulerAngles.z lies in 0..360, so it is mapped to -180..180 before the absolute
                // value is compared with the threshold: 350 becomes -10 and 200 becomes -160.
                roll = roll > 180.0f ? roll - 360.0f : roll;
                if (Mathf.Abs(roll) >= _settings.RollToTrigger)
                {
                    SequenceStart();
                }
            }
            else
            {
                SequenceUpdate();
            }
        }
        
        public void Play()
        {
            SequenceStart();
        }

        private void SequenceStart()
        {
            // This guard lets Update and Play both call this method without restarting the timer.
            if (_started) return;
            
            _started = true;
            _timer = Time.time;

            float signedAngle = Vector3.SignedAngle(Vector3.up, _target.up, _target.forward);
            // Mathf.Sign returns 1 for zero, so an exactly upright transform counts as the
            // positive side.
            _direction = Mathf.Sign(signedAngle);

            foreach (GameObject behaviour in _settings.BehavioursToMute)
            {
                behaviour.SetActive(false);
            }
        }

        private void SequenceUpdate()
        {
            float t = (Time.time - _timer) / _settings.SequenceDuration;
            if (t >= 1.0f)
            {
                SequenceFinish();
                return;
            }

            float value = _settings.Curve.Evaluate(t) * _direction;
        }

        private void SequenceFinish()
        {
            _finished = true;

            foreach (GameObject behaviour in _settings.BehavioursToUnmute)
            {
                behaviour.SetActive(true);
            }
        }
    }
}
