/*
 * Grid of cells addressed by hexagonal points and stored in a GridList by row height. Each
 * HexPoint overload converts the point to an offset coordinate with GameUtil.HexPointToOffsetPoint
 * and forwards it to the Vector2Int overload. That overload passes offset.x as the column and
 * offset.y as the row height to the list, and subclasses can override either layer.
 */
using System;
using UnityEngine;
using SolneDex.Bubble.Play;

namespace SolneDex
{
    internal class BubbleGrid<TCell>
    {
        /// <summary>
        /// Same sentinel as GridList, Int32.MinValue, returned as the top or bottom height when the
        /// grid has no rows.
        /// </summary>
        public static readonly int INVALID_HEIGHT = GridList<TCell>.INVALID_HEIGHT;

        protected GridList<TCell> listData;

        protected int _width = 10;
        public int _startX = 0;

        public BubbleGrid()
        {
            this.listData = new GridList<TCell>();
        }

        public int width
        {
            get { return _width; }
        }

        public int height
        {
            // Counts stored rows; because GridList keeps its rows at consecutive heights, this
            // equals top minus bottom plus one whenever the grid is not empty.
            get { return listData.RowCount; }
        }

        /// <summary>
        /// Only stores the values; the cell operations in this class do not read them.
        /// </summary>
        public void configWidth(int startX, int newWidth)
        {
            _startX = startX;
            _width = newWidth;
        }

        public GridList<TCell> gridList
        {
            get { return listData; }
        }

        public bool Contains(int x, int y)
        {
            // Always throws MissingReferenceException; lookups go through GetGrid or
            // gridList.contain.
            throw new MissingReferenceException();
        }

        public bool hasRow(int y)
        {
            return listData.ContainHeight(y);
        }

        public int topRowHeight
        {
            get { return this.listData.FirstRowHeight; }
        }

        public int bottomRowHeight
        {
            get { return this.listData.LastRowHeight; }
        }

        protected virtual bool AddGrid(HexPoint point, TCell v)
        {
            var rp = GameUtil.HexPointToOffsetPoint(point);
            return AddGrid(rp, v);
        }

        protected virtual bool AddGrid(Vector2Int offset, TCell v)
        {
            return listData.AddCell(offset.x, offset.y, v);
        }

        protected virtual bool ReplaceGrid(HexPoint point, TCell v)
        {
            var rp = GameUtil.HexPointToOffsetPoint(point);
            return ReplaceGrid(rp, v);
        }

        protected virtual bool ReplaceGrid(Vector2Int offset, TCell v)
        {
            return listData.Replace(offset.x, offset.y, v);
        }

        protected virtual bool RemoveGrid(HexPoint point)
        {
            var rp = GameUtil.HexPointToOffsetPoint(point);
            return RemoveGrid(rp);
        }

        protected virtual bool RemoveGrid(Vector2Int offset)
        {
            return listData.RemoveCell(offset.x, offset.y);
        }

        protected virtual TCell GetGrid(HexPoint point)
        {
            var rp = GameUtil.HexPointToOffsetPoint(point);
            return GetGrid(rp);
        }

        protected virtual TCell GetGrid(Vector2Int offset)
        {
            // Out-of-range heights give default instead of throwing, because GetPointFromRow
            // bounds-checks the row.
            return listData.GetPointFromRow(offset.x, offset.y);
        }

        public virtual void Reset()
        {
            this.gridList.Reset();
        }
    }
}
