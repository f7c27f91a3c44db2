// Stand-in for Dest.Math (geometry library): Util.Shuffle.
using System.Collections.Generic;

namespace Dest.Math
{
    public static class Util
    {
        /// <summary>Fisher-Yates shuffle in place with the shared Rand.</summary>
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Rand.Instance.NextInt(i + 1);
                T t = list[i];
                list[i] = list[j];
                list[j] = t;
            }
        }
    }
}
