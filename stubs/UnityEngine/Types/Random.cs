// Stand-in for UnityEngine.Random: System.Random, seedable with InitState (int Range excludes max, float Range and value include it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// A seed gives System.Random's sequence, not the numbers Unity's own generator yields for
        /// it.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        public static float value => rng.Next(int.MaxValue) / (float)(int.MaxValue - 1);

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
