// Stand-in for Dest.Math (geometry library): AAB2, a 2D axis-aligned box.
using UnityEngine;

namespace Dest.Math
{
    public struct AAB2
    {
        public Vector2 Min;
        public Vector2 Max;

        public static AAB2 CreateFromTwoPoints(Vector2 point0, Vector2 point1)
        {
            AAB2 box;
            box.Min = new Vector2(Mathf.Min(point0.x, point1.x), Mathf.Min(point0.y, point1.y));
            box.Max = new Vector2(Mathf.Max(point0.x, point1.x), Mathf.Max(point0.y, point1.y));
            return box;
        }

        /// <summary>True when the point is inside the box or on its border.</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= Min.x && point.x <= Max.x && point.y >= Min.y && point.y <= Max.y;
        }

        /// <summary>Grows this box to also cover the given one.</summary>
        public void Include(ref AAB2 box)
        {
            Min = new Vector2(Mathf.Min(Min.x, box.Min.x), Mathf.Min(Min.y, box.Min.y));
            Max = new Vector2(Mathf.Max(Max.x, box.Max.x), Mathf.Max(Max.y, box.Max.y));
        }
    }
}
