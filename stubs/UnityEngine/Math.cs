// Part of the stand-in for the Unity engine (math types): Mathf and Random, holding only members the game's scripts call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
    }

    public static class Random
    {
        // Fixed seed so that runs are repeatable.
        private static System.Random rng = new System.Random(12345);

        // Integer range: min inclusive, max exclusive. If max < min the range is (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
            {
                long span = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + (long)(rng.NextDouble() * span));
            }
            long back = (long)minInclusive - maxExclusive;
            return (int)(minInclusive - (long)(rng.NextDouble() * back));
        }

        // Float range: both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
