// Stand-in for UnityEngine's Random (Unity can't run here): one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>A float in [0, 1).</summary>
        public static float value { get { return (float)generator.NextDouble(); } }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)generator.NextDouble();
        }

        /// <summary>An int in [min, max); min when max &lt;= min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }
    }
}
