// Stand-in for UnityEngine.Random (Unity engine): a seeded generator with a fixed seed at start, so
// runs repeat; InitState starts it over from another seed.

namespace UnityEngine
{
    public static class Random
    {
        internal const int StartSeed = 12345;
        private static System.Random _random = new System.Random(StartSeed);

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        /// <summary>An int from min included to max excluded (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }
    }
}
