// Stand-in for UnityEngine.Random: one seeded generator for the whole game
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            // Unity swaps a reversed range; here any max not above min gives min.
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)rng.NextDouble();
        }
    }
}
