/*
 * Tracks a fury score that climbs through levels grouped into tiers. Every level in tier i costs
 * _levelStepsInTiers[i] points, and each tier holds _numberOfLevelsInTier levels. Init sums the
 * point cap and replays the starting points without raising events. AddFury then adds points,
 * clamps them to the cap, walks the cumulative thresholds to raise level and tier, and recomputes
 * progress within the current level. Listeners observe the ReactiveProperty fields and
 * OnLevelIncreased.
 */
using System;
using AlvaNex;
using UniRx;
using UnityEngine;

namespace Empire
{
    public class EmpiresFury : MonoBehaviour
    {
        [SerializeField] private int _numberOfLevelsInTier = 3;
        [SerializeField] private ushort[] _levelStepsInTiers;
        
        public ReactiveProperty<int> CurrentLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> CurrentTier = new ReactiveProperty<int>();
        public ReactiveProperty<ushort> CurrentPoints = new ReactiveProperty<ushort>();
        public ReactiveProperty<float> CurrentPointsForLevelNormalized = new ReactiveProperty<float>();
        public ReactiveProperty<float> CurrentLevelNormalized = new ReactiveProperty<float>();
        public ReactiveProperty<float> CurrentPointForTierNormalized = new ReactiveProperty<float>();
        /// <summary>
        /// The empty default delegate lets Invoke run when nothing has subscribed.
        /// </summary>
        public event Action OnLevelIncreased = () => { };

        ushort _maxPoints;
        int _tierDecreaseFromSkill = 0;

        public ushort GetPointsForLevel() => _levelStepsInTiers[CurrentTier.Value];

        /// <summary>
        /// Returns the first cumulative threshold above CurrentPoints, which is the end of the
        /// level being filled. For example, steps {10,20} with 3 levels give thresholds
        /// 10,20,30,50,70,90, so 25 points yields 30; at the cap it returns the full sum.
        /// </summary>
        float GetTotalPointsForLevel()
        {
            float total = 0;
            for (int i = 0; i < _levelStepsInTiers.Length; i++)
            {
                for (int j = 0; j < _numberOfLevelsInTier; j++)
                {
                    total += _levelStepsInTiers[i];
                    if (CurrentPoints.Value < total)
                    {
                        return total;
                    }
                }
            }
            return total;
        }

        public int CurrentTierModified => CurrentTier.Value - _tierDecreaseFromSkill;
        
        public void Init(ushort startingFury)
        {
            // The cap must exist before AddFury's early return and clamp compare against it.
            CalculateMaxPoints();
            CurrentPoints.Value = startingFury;
            // Passing true replays the levels reached by the starting points without firing
            // OnLevelIncreased.
            UpdateCurrentLevel(true);
        }

        private void CalculateMaxPoints()
        {
            foreach (ushort tierPoint in _levelStepsInTiers)
            {
                for (int j = 0; j < _numberOfLevelsInTier; j++)
                {
                    _maxPoints += tierPoint;
                }
            }
        }

        public void AddFury(ushort amount, string source = "")
        {
            // A zero amount is not stopped here, so it still refreshes level and progress.
            if (amount > 0 && CurrentPoints.Value == _maxPoints)
            {
                return;
            }

            CurrentPoints.Value += amount;

            ClampCurrentPointToMaxPoints();
            UpdateCurrentLevel(false);
            UpdateNormalizedValue();
        }

        public void UpdateNormalizedValue()
        {
            float totalPoints = GetTotalPointsForLevel();
            // The current level starts one step of the current tier below its end. With 25 points
            // this is 30-10=20, giving progress (25-20)/10 = 0.5.
            float prevPoints = GetTotalPointsForLevel() - _levelStepsInTiers[CurrentTier.Value];
            CurrentPointsForLevelNormalized.Value =
                totalPoints - prevPoints == 0
                    ? 0
                    : (CurrentPoints.Value - prevPoints) /
                      (totalPoints - prevPoints);
        }
        
        private void ClampCurrentPointToMaxPoints()
        {
            if (CurrentPoints.Value > _maxPoints)
            {
                CurrentPoints.Value = _maxPoints;
            }
        }

        /// <summary>
        /// Checks each threshold in order and stops at the first one not reached.
        /// CheckForLevelIncrease skips thresholds already counted, so repeated calls advance only
        /// by newly passed ones.
        /// </summary>
        private void UpdateCurrentLevel(bool init)
        {
            int totalPoints = 0;

            for (int i = 0; i < _levelStepsInTiers.Length; i++)
            {
                for (int j = 0; j < _numberOfLevelsInTier; j++)
                {
                    totalPoints += _levelStepsInTiers[i];
                    if (CurrentPoints.Value >= totalPoints)
                    {
                        CheckForLevelIncrease(j, i, init);
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        void CheckForLevelIncrease(int levelInTier, int tier, bool init)
        {
            // Within the current tier, a threshold counts only if its 1-based index passes
            // CurrentLevel. At 30 points the third threshold has j=2, and 3>2, so the level
            // becomes 3.
            if (tier > CurrentTier.Value || levelInTier + 1 > CurrentLevel.Value && CurrentTier.Value == tier)
            {
                CurrentLevel.Value++;
                // This is computed before the tier rollover, so finishing a tier's last level
                // gives 3 % 3 / 3 = 0.
                CurrentLevelNormalized.Value = ((float)CurrentLevel.Value % _numberOfLevelsInTier) / _numberOfLevelsInTier;
                CallOnLevelIncreased(init);
                CheckForTierIncrease();
            }
        }

        private void CallOnLevelIncreased(bool init)
        {
            if (!init)
            {
                OnLevelIncreased.Invoke();
            }
        }

        void CheckForTierIncrease()
        {
            // Completing every level of a tier resets the level to 0 and moves to the next tier.
            // Tiers stop advancing at 3.
            if ((CurrentLevel.Value > _numberOfLevelsInTier - 1) && CurrentTier.Value < 3)
            {
                CurrentLevel.Value = 0;
                CurrentTier.Value++;
            }
        }
    }
}
