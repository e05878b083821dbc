// Stand-in for UnityEngine.Random: a fixed seed, set again on every Engine.Reset, so that runs repeat exactly.
using StandIn;

namespace UnityEngine
{
    public static class Random
    {
        private const int Seed = 12345;
        private static System.Random rng = new System.Random(Seed);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks.Add(() => rng = new System.Random(Seed));

        /// <summary>A number between 0 and 1, both included.</summary>
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        /// <summary>A number between min and max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>A whole number from min up to but not including max (from max exclusive to min when max is below min).</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? rng.Next(min, max) : max + 1 + rng.Next(min - max);
        }
    }
}
