/*
 * Tracks the captain's experience, level and unspent skill points as reactive values that the UI
 * can observe. Init copies the saved values from SailorsData and reads the per-level threshold
 * from the scene's Resourcer, so it must run before AddExp. AddExp fills experience up to that
 * threshold, resets it to zero on each level-up, and grants one skill point per level, raising
 * OnCaptainLevelUp and OnSkillPointsChanged.
 */
using System;
using Data;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace CaptainExp
{
    public class CaptainExp : MonoBehaviour, IDisposable
    {
        public ReactiveProperty<ushort> CurrentExp { get; private set; } = new ReactiveProperty<ushort>();
        public ReactiveProperty<ushort> CurrentLevel { get; private set; }  = new ReactiveProperty<ushort>();
        public ReactiveProperty<ushort> SkillPointsAvailable { get; private set; }  = new ReactiveProperty<ushort>();
        public CaptainExpData CaptainExpData { get; private set; }

        public event Action OnCaptainLevelUp = () => { };

        public Action<bool> OnSkillPointsChanged;

        public void Init(SailorsData sailorsData)
        {
            var resourcer = FindObjectOfType<Resourcer>();
            CaptainExpData = resourcer.CaptainExpData;
            CurrentExp.Value = sailorsData.CaptainExp.Value;
            CurrentLevel.Value = sailorsData.CaptainLevel.Value;
            SkillPointsAvailable.Value = sailorsData.CaptainSkillPoints.Value;
        }
        
        public void AddExp(ushort exp)
        {
            while (exp > 0)
            {
                // Only what fits before the next threshold is taken. With a threshold of 100, a
                // current value of 80 and 50 incoming, 20 is added and a level is gained, then the
                // remaining 30 goes in on the next pass.
                ushort expToAdd = (ushort)Mathf.Min(exp, Mathf.Ceil(CaptainExpData.ExpPointsToLevelUp - CurrentExp.Value));
                CurrentExp.Value += expToAdd;
                exp -= expToAdd;
                
                if (CurrentExp.Value >= CaptainExpData.ExpPointsToLevelUp)
                {
                    CurrentExp.Value = 0;
                    AddLevel();
                }
            }
        }

        private void AddLevel()
        {
            CurrentLevel.Value++;
            OnCaptainLevelUp.Invoke();
            AddSkillPoint();
            // This reports whether any points are unspent, and entry widgets recompute their
            // unlock look from it.
            OnSkillPointsChanged?.Invoke(SkillPointsAvailable.Value > 0);
        }

        private void AddSkillPoint()
        {
            SkillPointsAvailable.Value++;
        }

        public void Dispose()
        {
            CurrentExp?.Dispose();
            CurrentLevel?.Dispose();
            SkillPointsAvailable?.Dispose();
        }
    }
}
