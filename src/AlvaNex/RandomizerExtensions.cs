/*
 * Helpers that draw random integers through Randomizer and roll mean-time-to-happen chances, where
 * a mean of N passes roughly once in N rolls.
 */
using System;
using UnityEngine;

namespace AlvaNex
{
    public static class RandomizerExtensions
    {
        public static bool RollMTTH(this float meanTimeToHappen, Func<int, int, int> random)
        {
            // Means of 1 or less, including zero and negatives, pass without calling random, which
            // also keeps the division below from dividing by zero.
            if (meanTimeToHappen <= 1f)
            {
                return true;
            }

            // A mean of 4 passes only for draws below int.MaxValue / 4.
            return random(0, int.MaxValue) < int.MaxValue / (double)meanTimeToHappen;
        }

        public static bool RollMTTH(this int meanTimeToHappen, Func<int, int, int> random)
        {
            return ((float)meanTimeToHappen).RollMTTH(random);
        }

        public static int GetRandom(this int max)
        {
            return Randomizer.GetRandom(0, max);
        }

        public static int GetRandom(this int min, int max)
        {
            return Randomizer.GetRandom(min, max);
        }

        public static int GetRandom(this Vector2Int minMax)
        {
            return Randomizer.GetRandom(minMax.x, minMax.y);
        }
    }
}
