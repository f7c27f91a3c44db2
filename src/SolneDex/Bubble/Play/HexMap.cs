using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Converts between cells and local positions of pointy-top hexagons. Cell (0, 0) sits at
    /// (TranslateX offset, 0); a row is three quarters of a cell height above the one below it
    /// and shifted half a cell width to the right.
    /// </summary>
    internal class HexMap
    {
        private Vector2 _cellDimensions;
        private float _offsetX;

        /// <summary>
        /// Width and height of one cell.
        /// </summary>
        public Vector2 GetCellDimensions()
        {
            return _cellDimensions;
        }

        public void updateDimension(Vector2 cellDimensions)
        {
            _cellDimensions = cellDimensions;
        }

        /// <summary>
        /// Sets the local x of cell (0, 0).
        /// </summary>
        public void TranslateX(float offsetX)
        {
            _offsetX = offsetX;
        }

        private float RowHeight
        {
            get { return _cellDimensions.y * 0.75f; }
        }

        public Vector2 this[HexPoint point]
        {
            get
            {
                float x = (point.X + point.Y * 0.5f) * _cellDimensions.x + _offsetX;
                float y = point.Y * RowHeight;
                return new Vector2(x, y);
            }
        }

        /// <summary>
        /// The cell whose centre is nearest to the local position.
        /// </summary>
        public HexPoint this[Vector2 position]
        {
            get
            {
                float r = position.y / RowHeight;
                float q = (position.x - _offsetX) / _cellDimensions.x - r * 0.5f;
                float s = -q - r;

                int rq = Mathf.RoundToInt(q);
                int rr = Mathf.RoundToInt(r);
                int rs = Mathf.RoundToInt(s);

                float dq = Mathf.Abs(rq - q);
                float dr = Mathf.Abs(rr - r);
                float ds = Mathf.Abs(rs - s);

                if (dq > dr && dq > ds)
                {
                    rq = -rr - rs;
                }
                else if (dr > ds)
                {
                    rr = -rq - rs;
                }
                return new HexPoint(rq, rr);
            }
        }
    }
}
