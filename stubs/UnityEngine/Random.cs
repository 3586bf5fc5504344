/*
 * Stands in for the Unity engine's Random: a process-wide generator; setting seed restarts it.
 */
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();
        private static int _seed;

        public static int seed { get { return _seed; } set { _seed = value; _rng = new System.Random(value); } }
        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value { get { return (float)(_rng.Next(0, 16777217) / 16777216.0); } }
        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
        /// <summary>An int in min..max-1 (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : _rng.Next(min, max); }
    }
}
