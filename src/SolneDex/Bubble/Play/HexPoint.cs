/*
 * Immutable axial grid coordinate with neighbour offsets, arithmetic, step distance and value
 * equality. Adding one of the six MainDirections to a point gives an adjacent cell, and
 * subtracting two points gives the offset between them. Equality and hashing use both coordinates,
 * so points can serve as dictionary or set keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Axial cell coordinate of the bubble grid. Y is the row (larger is higher on screen); moving
    /// one row up shifts the cell half a cell to the right, so the offset column is
    /// X + floor(Y / 2).
    /// </summary>
    public struct HexPoint : IEquatable<HexPoint>
    {
        public static readonly HexPoint INVALID = new HexPoint(int.MinValue, int.MinValue);
        public static readonly HexPoint Zero = new HexPoint(0, 0);
        public static readonly HexPoint East = new HexPoint(1, 0);
        public static readonly HexPoint West = new HexPoint(-1, 0);
        public static readonly HexPoint NorthEast = new HexPoint(0, 1);
        public static readonly HexPoint NorthWest = new HexPoint(-1, 1);
        public static readonly HexPoint SouthEast = new HexPoint(1, -1);
        public static readonly HexPoint SouthWest = new HexPoint(0, -1);

        /// <summary>
        /// The six neighbour offsets run counterclockwise from East. The read-only wrapper keeps
        /// callers from reordering or replacing them.
        /// </summary>
        public static readonly IList<HexPoint> MainDirections = new ReadOnlyCollection<HexPoint>(new[]
        {
            East, NorthEast, NorthWest, West, SouthWest, SouthEast
        });

        private readonly int _x;
        private readonly int _y;

        public HexPoint(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }

        /// <summary>
        /// Number of cell steps between the two points.
        /// </summary>
        public int DistanceFrom(HexPoint other)
        {
            int dx = _x - other._x;
            int dy = _y - other._y;
            // Cube distance: the third term is the implied third axis. For example, (0,0) to
            // (2,-1) gives dx=2 and dy=-1, so (2+1+1)/2 = 2 steps (SouthEast, then East).
            return (Math.Abs(dx) + Math.Abs(dy) + Math.Abs(dx + dy)) / 2;
        }

        public static HexPoint operator +(HexPoint a, HexPoint b)
        {
            return new HexPoint(a._x + b._x, a._y + b._y);
        }

        public static HexPoint operator -(HexPoint a, HexPoint b)
        {
            return new HexPoint(a._x - b._x, a._y - b._y);
        }

        public static bool operator ==(HexPoint a, HexPoint b)
        {
            return a._x == b._x && a._y == b._y;
        }

        public static bool operator !=(HexPoint a, HexPoint b)
        {
            return !(a == b);
        }

        public bool Equals(HexPoint other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            // Gives false for null or any boxed value that is not a HexPoint.
            return obj is HexPoint && this == (HexPoint)obj;
        }

        public override int GetHashCode()
        {
            // The multiplier keeps swapped coordinates apart: (1,0) hashes to 397 and (0,1) hashes
            // to 1.
            return (_x * 397) ^ _y;
        }
    }
}
