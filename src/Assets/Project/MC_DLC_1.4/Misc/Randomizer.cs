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

            return _randomizer.Next((int) (min * 100000000), (int) (max * 100000000)) / 100000000f;
        }

        public static int InvokesCount { get; private set; }
        
        public static void RandomizeSeed()
        {
            SetSeed(UnityEngine.Random.Range(1, Int32.MaxValue));
        }

        public static void SetSeed(int v, int forward = 0)
        {
            Debug.Log($"Randomizer seed = {v}, step = {forward}");
            
            _randomizer = new System.Random(v);
            InvokesCount = forward;

            for (int i = 0; i < forward; i++)
            {
                _randomizer.Next(0);
            }
        }
    }
}
