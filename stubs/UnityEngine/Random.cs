// Stand-in for Unity's Random: a seeded generator (the same sequence on every run and after a host reset).
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;
        static System.Random generator = new System.Random(DefaultSeed);

        /// <summary>min included, max included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)generator.NextDouble();
        }

        /// <summary>min included, max excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return generator.Next(min, max);
        }

        internal static void ResetAll()
        {
            generator = new System.Random(DefaultSeed);
        }
    }
}
