/*
 * Binds one Sail data object to its visuals: an animator, a scale changer and a rolled-sail
 * object. Init subscribes to the sail's DeployedState and snaps fully deployed sails straight to
 * their working look; Clear disposes the subscription. SetOn and SetOff play the set and hoist
 * animations. Update waits for the hoist animation to end and then hides or rescales the visuals
 * to match the state.
 */
using System;
using System.Collections.Generic;
using Ship.Sails;
using UniRx;
using UnityEngine;

namespace Ship
{
    [Serializable]
    public class SailWrapper
    {
        [SerializeField] private int                _sailIndex;
        [SerializeField] private Animator           _animator;
        [SerializeField] private SailScaleChanger   _sailScaleChanger;
        [SerializeField] protected GameObject       _rolledSail;
        /// <summary>
        /// Holds the DeployedState subscription; Clear should run before another Init so two
        /// subscriptions do not pile up.
        /// </summary>
        private                  List<IDisposable>  _disposables = new List<IDisposable>();
        private static readonly  int                SailSet        = Animator.StringToHash("SailSet");
        private static readonly  int                SailHoist      = Animator.StringToHash("SailHoist");
        private static readonly  int                SailWorkWeak   = Animator.StringToHash("SailWorkWeak");
        private static readonly  int                WindStrength   = Animator.StringToHash("WindStrength");

        public int SailIndex => _sailIndex;

        /// <summary>
        /// Counts as furled within 0.01 of zero, so 0.005 allows SetOn, while IsSailOn needs to be
        /// within 0.001 of 1.
        /// </summary>
        public bool CanSetSailOn => Math.Abs(Sail.DeployedState.Value) < 0.01f;

        public bool CanSetSailOff => !CanSetSailOn;

        public bool IsSailOn => Math.Abs(Sail.DeployedState.Value - 1) < 0.001f;

        public Sail Sail { get; private set; }

        public void Init(Sail sail)
        {
            Sail = sail;

            Sail.DeployedState.Subscribe(OnSailDeployedStateChanged).AddTo(_disposables);

            // A sail already fully deployed skips the set animation and goes straight to the
            // working state at full scale.
            if (Sail.DeployedState.Value >= 1f)
            {
                if (_animator)
                {
                    _animator.Play(SailWorkWeak);
                }

                if (_sailScaleChanger)
                {
                    _sailScaleChanger.UpdateScale(1f);
                }
            }

            CheckSailsState();
        }

        public void Clear()
        {
            _disposables.DisposeAndClear();
        }

        public void SetOn()
        {
            if (_animator)
            {
                // The animator object is reactivated first, because CheckSailsState disables it
                // once the sail is furled.
                _animator.gameObject.SetActive(true);
                _animator.Play(SailSet);
            }

            if (_sailScaleChanger)
            {
                _sailScaleChanger.SetOn();
            }
        }

        public void SetOff()
        {
            if (_animator)
            {
                _animator.Play(SailHoist);
            }

            if (_sailScaleChanger)
            {
                _sailScaleChanger.SetOff();
            }
        }

        public void Update()
        {
            if (!_animator) return;

            // Once the hoist animation reaches normalizedTime 1, the visuals are matched to the
            // sail's deployed state.
            if (_animator.GetCurrentAnimatorStateInfo(0).IsName("SailHoist"))
            {
                if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    CheckSailsState();
                }
            }
        }

        private void CheckSailsState()
        {
            if (_animator)
            {
                _animator.gameObject.SetActive(Sail.DeployedState.Value > 0);
            }

            if (_sailScaleChanger)
            {
                _sailScaleChanger.UpdateScale(Sail.DeployedState.Value);
            }
        }

        private void OnSailDeployedStateChanged(float v)
        {
            // The rolled sail is shown when deployment is 0 or less, read from the sail itself
            // rather than from the emitted value.
            _rolledSail.SetActive(Sail.DeployedState.Value <= 0f);
        }
    }
}
