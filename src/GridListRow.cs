/*
 * A single grid row: a fixed-capacity array of cells addressed by column x, shifted by RangeStart
 * so that columns -10 through 19 land in slots 0 through 29. Count tracks occupied slots, and
 * BufferStart/BufferEnd track the slot span touched by inserts so that Reset only clears that
 * span. Each row owns one LinkedListNode that points back at itself, so a list of rows can link
 * and unlink it without allocating new nodes.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GridListRow<TCell>
{
    private TCell[] _RowData;

    public int Y;

    /// <summary>
    /// Created once per row and reused; the owning list checks this node's List property to detect
    /// a row that is still linked.
    /// </summary>
    public LinkedListNode<GridListRow<TCell>> rowNode;

    public GridListRow()
    {
        // Capacity becomes 20 - (-10) = 30 slots. Reset runs before the array exists, which works
        // because BufferStart and BufferEnd are both 0, so its clearing loop does nothing.
        this.SetMaxRange(-10, 20);
        rowNode = new LinkedListNode<GridListRow<TCell>>(this);
        Reset();
        this.SafeCreateBuffer();
    }

    public TCell[] RowData { get { return _RowData; } }

    public int RangeStart { get; private set; }

    public int RangeEnd { get; private set; }

    public void SetMaxRange(int start, int end)
    {
        this.RangeStart = start;
        this.RangeEnd = end;
        this.Conpacity = RangeEnd - RangeStart;
        if (Conpacity < 0)
        {
            Debug.LogError("setMaxRange wrong conpacity");
        }
    }

    public int Conpacity { get; private set; }

    public int BufferStart { get; private set; }

    public int BufferEnd { get; private set; }

    public int Count { get; private set; }

    private void SafeCreateBuffer()
    {
        if (_RowData == null)
        {
            this._RowData = new TCell[this.Conpacity];
        }
    }

    public bool IsDestroy { get; set; }

    public bool IsRootRow { get; set; }

    public bool IsVisible { get; set; }
    public bool IsRenderSpawned { get; set; }

    public bool isEmpty()
    {
        return this.Count == 0;
    }

    public void Reset()
    {
        for (int x = this.BufferStart; x < this.BufferEnd; x++)
        {
            _RowData[x] = default(TCell);
        }
        // Start is set above end so the clearing loop stays empty until an insert widens the span
        // again.
        this.BufferStart = this.RangeEnd;
        this.BufferEnd = this.RangeStart;
        this.Count = 0;
        this.IsVisible = false;
        this.IsRootRow = false;
        this.IsRenderSpawned = false;
    }

    public int GetRangeX(int x)
    {
        // Example: with RangeStart -10, column 3 gives slot 13, while columns below -10 give
        // negative slots that callers reject.
        int offx = x - this.RangeStart;
        return offx;
    }

    public bool Insert(int x, TCell cell)
    {
        var rx = this.GetRangeX(x);
        if (rx >= this.Conpacity || rx < 0) return false;
        SafeCreateBuffer();
        var t = _RowData[rx];
        // An occupied slot is left untouched and false is returned; Replace is the path that
        // overwrites.
        if (t != null) return false;
        ++this.Count;
        _RowData[rx] = cell;
        this.UpdateUsedRange(rx);
        return true;
    }

    public bool Replace(int x, TCell cell)
    {
        var rx = this.GetRangeX(x);
        if (rx >= this.Conpacity || rx < 0) return false;
        SafeCreateBuffer();
        var t = _RowData[rx];
        // Filling an empty slot goes through Insert, so Count and the used span stay in step.
        if (t == null)
        {
            return Insert(x, cell);
        }
        _RowData[rx] = cell;
        return true;
    }

    private void UpdateUsedRange(int x)
    {
        if (x >= this.BufferEnd)
        {
            this.BufferEnd = x + 1;
        }
        if (x < this.BufferStart)
        {
            this.BufferStart = x;
        }
    }

    public bool Remove(int x)
    {
        if (this.Count == 0) return false;
        var rx = this.GetRangeX(x);
        if (rx >= this.Conpacity || rx < 0) return false;
        var t = _RowData[rx];
        if (t == null) return false;
        // Clearing a slot does not shrink BufferStart/BufferEnd; Reset later clears the whole span
        // recorded so far.
        _RowData[rx] = default(TCell);
        --this.Count;
        return true;
    }

    public TCell this[int x]
    {
        get
        {
            return GetValueAt(x);
        }
        set
        {
            // Assigning null clears the slot, and a non-null value only lands in an empty slot,
            // because Insert refuses occupied ones.
            if (value == null)
            {
                this.Remove(x);
            }
            else
            {
                this.Insert(x, value);
            }
        }
    }

    private TCell GetValueAt(int x)
    {
        if (this.Count == 0) return default(TCell);
        var rx = this.GetRangeX(x);
        if (rx >= this.Conpacity || rx < 0) return default(TCell);
        return _RowData[rx];
    }

    public bool Contain(int x)
    {
        return GetValueAt(x) != null;
    }
}
