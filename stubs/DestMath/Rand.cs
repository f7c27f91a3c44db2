// Stand-in for Dest.Math (geometry library): Rand, a seedable random generator.
using UnityEngine;

namespace Dest.Math
{
    public class Rand
    {
        static Rand instance;

        static Rand()
        {
            StandIn.ResetHook += () => instance = null;
        }

        readonly System.Random random;

        public Rand(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>The shared generator; seeded with 0 until Seed is called.</summary>
        public static Rand Instance
        {
            get { return instance ?? (instance = new Rand(0)); }
        }

        /// <summary>Replaces the shared generator with one started from the given seed.</summary>
        public static void Seed(int seed)
        {
            instance = new Rand(seed);
        }

        /// <summary>min inclusive, max exclusive.</summary>
        public int NextInt(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>0 inclusive, max exclusive.</summary>
        public int NextInt(int max)
        {
            return random.Next(max);
        }

        public float NextFloat(float min, float max)
        {
            return min + (max - min) * (float)random.NextDouble();
        }

        public bool NextBool()
        {
            return random.Next(2) == 1;
        }

        /// <summary>A point spread evenly over the disc of the given radius around the origin.</summary>
        public Vector2 InCircle(float radius)
        {
            double angle = random.NextDouble() * 2.0 * System.Math.PI;
            double r = radius * System.Math.Sqrt(random.NextDouble());
            return new Vector2((float)(r * System.Math.Cos(angle)), (float)(r * System.Math.Sin(angle)));
        }
    }
}
