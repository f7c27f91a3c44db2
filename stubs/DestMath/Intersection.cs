// Stand-in for Dest.Math (geometry library): Intersection, the box-box tests.
using UnityEngine;

namespace Dest.Math
{
    public static class Intersection
    {
        /// <summary>True when the boxes overlap; touching borders count.</summary>
        public static bool TestAAB2AAB2(ref AAB2 box0, ref AAB2 box1)
        {
            return box0.Max.x >= box1.Min.x && box0.Min.x <= box1.Max.x
                && box0.Max.y >= box1.Min.y && box0.Min.y <= box1.Max.y;
        }

        /// <summary>The common part of two boxes; false (and an empty box) when they do not overlap.</summary>
        public static bool FindAAB2AAB2(ref AAB2 box0, ref AAB2 box1, out AAB2 intersection)
        {
            intersection = new AAB2();
            if (!TestAAB2AAB2(ref box0, ref box1))
            {
                return false;
            }
            intersection.Min = new Vector2(Mathf.Max(box0.Min.x, box1.Min.x), Mathf.Max(box0.Min.y, box1.Min.y));
            intersection.Max = new Vector2(Mathf.Min(box0.Max.x, box1.Max.x), Mathf.Min(box0.Max.y, box1.Max.y));
            return true;
        }
    }
}
