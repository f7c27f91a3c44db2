// Stand-in for Dest.Math (geometry library): Line2, a 2D line through a point along a unit direction.
using UnityEngine;

namespace Dest.Math
{
    public struct Line2
    {
        public Vector2 Center;
        public Vector2 Direction;

        public Line2(Vector2 center, Vector2 direction)
        {
            Center = center;
            Direction = direction;
        }

        public static Line2 CreateFromTwoPoints(Vector2 point0, Vector2 point1)
        {
            return new Line2(point0, (point1 - point0).normalized);
        }

        /// <summary>The line moved sideways by distance, to the right of its direction.</summary>
        public static Line2 CreateParallelToGivenLineAtGivenDistance(Line2 line, float distance)
        {
            var right = new Vector2(line.Direction.y, -line.Direction.x);
            return new Line2(line.Center + right * distance, line.Direction);
        }

        public Vector2 Eval(float t)
        {
            return Center + Direction * t;
        }
    }
}
