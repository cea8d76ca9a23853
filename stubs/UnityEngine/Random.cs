// Part of the plain stand-in for the Unity engine: Random (seedable so a run repeats).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();

        public static void InitState(int seed) { s_rng = new System.Random(seed); }

        /// <summary>max excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }

        /// <summary>max included.</summary>
        public static float Range(float min, float max) {
            return min + (float)(s_rng.Next(0x1000001) / (double)0x1000000) * (max - min);
        }
    }
}
