/*
 * Holds one process-wide seeded random source, and SetSeed must run before either GetRandom.
 * InvokesCount counts draws. SetSeed can take a count to skip that many draws on the fresh
 * generator.
 */
using UnityEngine;
using System;


namespace AlvaNex
{
    public static class Randomizer
    {
        public static int Seed { get; private set; }

        private static System.Random _randomizer;

        public static int GetRandom(int min, int max)
        {
            InvokesCount++;
            return _randomizer.Next(min, max);
        }

        public static float GetRandom(float min, float max)
        {
            InvokesCount++;

            // Scales NextDouble from [0, 1) to [min, max). For example, min 2, max 4 and a draw of
            // 0.25 give 2.5.
            return (float) (min + _randomizer.NextDouble() * ((double) max - min));
        }

        public static int InvokesCount { get; private set; }
        
        public static void RandomizeSeed()
        {
            SetSeed(UnityEngine.Random.Range(1, Int32.MaxValue));
        }

        public static void SetSeed(int v, int forward = 0)
        {
            Debug.Log($"Randomizer seed = {v}, step = {forward}");
            
            Seed = v;
            _randomizer = new System.Random(v);
            InvokesCount = forward;

            for (int i = 0; i < forward; i++)
            {
                _randomizer.Next(0);
            }
        }
    }
}
