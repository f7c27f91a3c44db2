using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The board: the bubble items by cell, shared by every play. Adding and removing a bubble
    /// raises onAddItemEvent and onRemoveItemEvent with its head item.
    /// </summary>
    internal class LevelData : BubbleGrid<BubbleItem>
    {
        private static LevelData _instance;

        public static LevelData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LevelData();
                }
                return _instance;
            }
        }

        public event Action<BubbleItem> onAddItemEvent;

        public event Action<BubbleItem> onRemoveItemEvent;

        public override void Reset()
        {
            base.Reset();
            onAddItemEvent = null;
            onRemoveItemEvent = null;
        }

        public BubbleItem GetLevelItemInfo(HexPoint point)
        {
            return GetGrid(point);
        }

        /// <summary>
        /// x and y are offset coordinates.
        /// </summary>
        public BubbleItem GetLevelItemInfo(int x, int y)
        {
            return GetGrid(new Vector2Int(x, y));
        }

        /// <summary>
        /// Puts the head at the point and every body cell at its offset from the head. Nothing is
        /// added when one of the cells is taken.
        /// </summary>
        public bool AddBubbleToLevel(BubbleItem item, HexPoint point)
        {
            if (GetGrid(point) != null)
            {
                Debug.LogError("AddBubbleToLevel, cell is taken " + point.X + "," + point.Y);
                return false;
            }
            for (int i = 0; i < item.bodys.Count; i++)
            {
                if (GetGrid(point + item.bodys[i].bodyOffset) != null)
                {
                    Debug.LogError("AddBubbleToLevel, body cell is taken");
                    return false;
                }
            }

            item.hexPoint = point;
            AddGrid(point, item);
            for (int i = 0; i < item.bodys.Count; i++)
            {
                var body = item.bodys[i];
                body.hexPoint = point + body.bodyOffset;
                AddGrid(body.hexPoint, body);
            }

            if (onAddItemEvent != null)
            {
                onAddItemEvent(item);
            }
            return true;
        }

        /// <summary>
        /// Removes the whole bubble that covers the point.
        /// </summary>
        public bool RemoveBubble(HexPoint point)
        {
            var item = GetGrid(point);
            if (item == null)
            {
                return false;
            }
            var head = item.head;
            RemoveGrid(head.hexPoint);
            for (int i = 0; i < head.bodys.Count; i++)
            {
                RemoveGrid(head.bodys[i].hexPoint);
            }

            if (onRemoveItemEvent != null)
            {
                onRemoveItemEvent(head);
            }
            return true;
        }

        /// <summary>
        /// Puts a one-cell item on the point, or empties the point for null, without the add and
        /// remove events, so the bubble stays counted on the board.
        /// </summary>
        public void PlaceItem(HexPoint point, BubbleItem item)
        {
            ReplaceGrid(point, item);
            if (item != null)
            {
                item.hexPoint = point;
                item.m_bubbleLogic.SetGridPosition(point);
            }
        }

        public BubbleItem CreateItem(HexPoint point, BubbleType.Type type, BubbleColor.Color color)
        {
            var item = BubbleItemFactory.create(type);
            if (item == null)
            {
                return null;
            }
            item.m_bubbleLogic.SetColor(color);
            item.m_bubbleLogic.SetGridPosition(point);
            if (!AddBubbleToLevel(item, point))
            {
                return null;
            }
            return item;
        }

        /// <summary>
        /// One bubble over the given offset cells; the first cell holds the head.
        /// </summary>
        public BubbleItem CreateGroupItem(Vector2Int[] cells, BubbleType.Type type, BubbleColor.Color color)
        {
            var item = BubbleItemFactory.create(type);
            if (item == null)
            {
                return null;
            }
            var headPoint = GameUtil.OffsetPointToHexPoint(cells[0]);
            for (int i = 1; i < cells.Length; i++)
            {
                var cellPoint = GameUtil.OffsetPointToHexPoint(cells[i]);
                item.AddBody(new BubbleItem(item.m_bubbleLogic), cellPoint - headPoint);
            }
            item.m_bubbleLogic.SetColor(color);
            item.m_bubbleLogic.SetGridPosition(headPoint);
            if (!AddBubbleToLevel(item, headPoint))
            {
                return null;
            }
            return item;
        }
    }
}
