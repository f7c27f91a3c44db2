/*
 * Stores grid rows by integer height in two structures: a linked list ordered from the highest Y
 * at First down to the lowest Y at Last, and an array indexed by _CurrentTop - y for constant-time
 * lookup. Adding a cell first fills in every missing row between the existing rows and the
 * requested height, so stored rows always sit at consecutive heights. After each add or remove,
 * empty rows not marked as root are trimmed from the top and bottom ends when the matching flags
 * are on. Rows come from an object pool and go back to it after their own Reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SolneDex
{
    internal class GridList<TCell>
    {
        /// <summary>
        /// Sentinel returned as the first or last height when the list holds no rows.
        /// </summary>
        public static readonly int INVALID_HEIGHT = Int32.MinValue;

        /// <summary>
        /// Height that maps to array slot 0; each height below it maps one slot higher.
        /// </summary>
        private int _CurrentTop;

        private GridListRow<TCell>[] _buffer;

        LinkedList<GridListRow<TCell>> CellRows;

        ObjectPool<GridListRow<TCell>> _rowPool = new ObjectPool<GridListRow<TCell>>();

        private bool _removeUnusedHeadRow;
        private bool _removeUnusedTailRow;
        public GridList()
        {
            this.CellRows = new LinkedList<GridListRow<TCell>>();
            _removeUnusedHeadRow = true;
            _removeUnusedTailRow = true;
            // 1200 slots with top 100 cover heights 100 down to -1099; outside that range only
            // GetRowAt returns null, and the other lookups need y inside it.
            ConfigBuffer(30, 1200, 100);
        }

        public GridListRow<TCell> FirstRow
        {
            get
            {
                var node = CellRows.First;
                if (node == null)
                {
                    return null;
                }
                else
                {
                    return node.Value;
                }
            }
        }

        public GridListRow<TCell> LastRow
        {
            get
            {
                var node = CellRows.Last;
                if (node == null)
                {
                    return null;
                }
                else
                {
                    return node.Value;
                }
            }
        }

        public ObjectPool<GridListRow<TCell>> rowPool
        {
            get
            {
                return _rowPool;
            }
        }

        public int Count { get; private set; }
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                return null;
            }
        }

        public void SetRemoveUnusedHeadRow(bool remove)
        {
            this._removeUnusedHeadRow = remove;
        }

        public void SetRemoveUnusedTailRow(bool remove)
        {
            this._removeUnusedTailRow = remove;
        }

        public void CopyTo(Array array, int index)
        {
        }

        public void ConfigBuffer(int w, int h, int defaultTop)
        {
            this._buffer = new GridListRow<TCell>[h];
            this._CurrentTop = defaultTop;
        }

        public void EnsureUnusedHeadRowDelete()
        {
            var node = CellRows.First;
            while (node != null)
            {
                var toRemoveNode = node;
                // Advance before removing, because LinkedList.Remove detaches the node and clears
                // its links.
                node = node.Next;
                var rowItem = toRemoveNode.Value;
                if (rowItem.isEmpty() == false || rowItem.IsRootRow) break;  // !not empty or rootRow
                // The array slot is cleared and the row reset before it goes back to the pool, so
                // its height no longer resolves and a later Get receives a cleared row.
                this._buffer[GetOffsetY(rowItem.Y)] = null;
                CellRows.Remove(toRemoveNode);
                rowItem.Reset();
                _rowPool.Release(rowItem);
            }

        }

        public void EnsureUnusedTailRowDelete()
        {
            var node = CellRows.Last;
            while (node != null)
            {
                var toRemoveNode = node;
                // Same walk as the head version, but upward from the lowest row.
                node = node.Previous;
                var rowItem = toRemoveNode.Value;
                if (rowItem.isEmpty() == false || rowItem.IsRootRow) break;  // !not empty or rootRow
                this._buffer[GetOffsetY(rowItem.Y)] = null;
                CellRows.Remove(toRemoveNode);
                rowItem.Reset();
                _rowPool.Release(rowItem);
            }

        }

        public void EnsureUnusedRowDelete()
        {
            if (_removeUnusedHeadRow) EnsureUnusedHeadRowDelete();
            if (_removeUnusedTailRow) EnsureUnusedTailRowDelete();
        }

        /// <summary>
        /// Walks from the top and returns the first row lower than y; for example, rows 5, 4, 3
        /// with y 4 return the row at 3, and the result is null when no row is lower.
        /// </summary>
        private LinkedListNode<GridListRow<TCell>> GetBeforeNode(int y)
        {
            if (CellRows.Count == 0)
            {
                return null;
            }

            for (var node = CellRows.First; node != null; node = node.Next)
            {
                var v = node.Value;
                if (y > v.Y)
                {
                    return node;
                }
            }

            return null;
        }

        private int GetOffsetY(int y)
        {
            return _CurrentTop - y;
        }

        private LinkedListNode<GridListRow<TCell>> AppendLast(int y)
        {
            var rowItem = this._rowPool.Get();
            // A row that is still linked can't be added again, so the error is logged and null is
            // returned without touching the list.
            if (rowItem.rowNode.List != null)
            {
                Debug.LogError("error");
                return null;
            }

            rowItem.Y = y;
            CellRows.AddLast(rowItem.rowNode);
            this._buffer[GetOffsetY(y)] = rowItem;
            return rowItem.rowNode;
        }

        private LinkedListNode<GridListRow<TCell>> AppendFirst(int y)
        {
            var rowItem = this._rowPool.Get();
            if (rowItem.rowNode.List != null)
            {
                Debug.LogError("error");
                return null;
            }
            rowItem.Y = y;
            CellRows.AddFirst(rowItem.rowNode);
            this._buffer[GetOffsetY(y)] = rowItem;
            return rowItem.rowNode;
        }

        /// <summary>
        /// Example: with rows 5 to 3, y = 0 appends 2, 1 and 0 at the tail, y = 7 prepends 6 and 7
        /// at the head, and a y already inside changes nothing.
        /// </summary>
        public void ensureIncludeHeight(int y)
        {
            if (CellRows.Count == 0)
            {
                AppendFirst(y);
            }
            else
            {
                while (CellRows.Last != null)
                {
                    var rowItem = CellRows.Last.Value;
                    if (rowItem.Y > y)
                    {
                        AppendLast(rowItem.Y - 1);
                    }
                    else
                    {
                        break;
                    }
                }

                while (CellRows.First != null)
                {
                    var rowItem = CellRows.First.Value;
                    if (rowItem.Y < y)
                    {
                        AppendFirst(rowItem.Y + 1);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        public int FirstRowHeight
        {
            get
            {
                if (this.FirstRow == null) return INVALID_HEIGHT;
                return this.FirstRow.Y;
            }
        }

        public int LastRowHeight
        {
            get
            {
                if (this.LastRow == null) return INVALID_HEIGHT;
                return this.LastRow.Y;
            }
        }

        public int RowCount
        {
            get { return this.CellRows.Count; }
        }

        /// <summary>
        /// Null clears the cell. An existing row is overwritten in place without trimming, and a
        /// missing row falls back to AddCell, which creates rows.
        /// </summary>
        public bool Replace(int x, int y, TCell cell)
        {
            if (cell == null) return RemoveCell(x, y);
            // No bounds check here, unlike GetRowAt.
            var rowItem = this._buffer[GetOffsetY(y)];
            if (rowItem != null)
            {
                return rowItem.Replace(x, cell);
            }
            else
            {
                return AddCell(x, y, cell);
            }
        }

        public bool AddCell(int x, int y, TCell cell)
        {
            // Rows up to y are created first, so if the insert fails, for example on a column
            // outside the row's range, the trim below removes the empty end rows just added.
            ensureIncludeHeight(y);
            var rowItem = this._buffer[GetOffsetY(y)];
            if (rowItem != null)
            {
                var result = rowItem.Insert(x, cell);
                EnsureUnusedRowDelete();
                return result;
            }
            else
            {
                DebugUtils.assert(false, "");
                return false;
            }
        }

        public bool RemoveCell(int x, int y)
        {
            var rowItem = this._buffer[GetOffsetY(y)];
            if (rowItem != null)
            {
                var result = rowItem.Remove(x);
                // Only end rows are trimmed; an interior row left empty stays linked.
                EnsureUnusedRowDelete();
                return result;
            }
            else
            {
                return false;
            }
        }

        public GridListRow<TCell> GetRowAt(int y)
        {
            var offsetY = GetOffsetY(y);
            // Range-checked, so heights outside the array return null instead of throwing.
            if (offsetY >= _buffer.Length || offsetY < 0) return null;
            var row = this._buffer[offsetY];
            return row;
        }

        public TCell GetPointFromRow(int x, int y)
        {
            var row = GetRowAt(y);
            if (row != null)
            {
                return row[x];
            }
            return default(TCell);
        }

        public bool contain(int x, int y)
        {
            var rowItem = this._buffer[GetOffsetY(y)];
            if (rowItem != null)
            {
                return rowItem.Contain(x);
            }
            else
            {
                return false;
            }
        }

        public bool ContainHeight(int y)
        {
            var rowItem = this._buffer[GetOffsetY(y)];
            if (rowItem != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int GetCellCount(int y)
        {
            var rowItem = this._buffer[GetOffsetY(y)];
            if (rowItem != null)
            {
                return rowItem.Count;
            }
            else
            {
                // -1 tells a missing row apart from an existing empty row, which gives 0.
                return -1;
            }
        }

        public virtual void Reset()
        {
            if (this._buffer == null) return;
            var node = CellRows.First;
            while (node != null)
            {
                var toRemoveNode = node;
                node = node.Next;
                var rowItem = toRemoveNode.Value;
                // Rows are released while still linked, so the Clear below must follow; otherwise
                // a reused row's node would still report a list and AppendFirst/AppendLast would
                // reject it.
                this._buffer[GetOffsetY(rowItem.Y)] = null;
                rowItem.Reset();
                _rowPool.Release(rowItem);
            }

            CellRows.Clear();
        }
    }
}
