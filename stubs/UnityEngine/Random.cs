// Stand-in for Unity's UnityEngine.Random: written from this project's callers, not from Unity's code.
// One seeded generator; the same seed given to InitState gives the same sequence.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random(0);

        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>An integer from min up to max, max excluded; min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            if (max == min) return min;
            if (max < min) return generator.Next(max + 1, min + 1);
            return generator.Next(min, max);
        }

        /// <summary>A float between min and max.</summary>
        public static float Range(float min, float max)
        {
            float t = (float)generator.NextDouble();
            float v = min + (max - min) * t;
            if (max >= min) return v < min ? min : v > max ? max : v;
            return v < max ? max : v > min ? min : v;
        }
    }
}
