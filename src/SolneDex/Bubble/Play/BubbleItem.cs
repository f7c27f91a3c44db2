using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// One occupied cell of the board. A bubble covering several cells has a head item that owns
    /// the items of its other cells (bodys); every cell item refers to the head and to the bubble
    /// logic.
    /// </summary>
    public class BubbleItem
    {
        private readonly List<BubbleItem> _bodys = new List<BubbleItem>();

        public BubbleItem(BubbleLogicEntity bubbleLogic)
        {
            m_bubbleLogic = bubbleLogic;
            head = this;
        }

        public BubbleLogicEntity m_bubbleLogic { get; private set; }

        public HexPoint hexPoint { get; set; }

        public Vector2Int offsetPoint
        {
            get { return GameUtil.HexPointToOffsetPoint(hexPoint); }
        }

        public BubbleItem head { get; private set; }

        public List<BubbleItem> bodys
        {
            get { return _bodys; }
        }

        public bool IsHead
        {
            get { return head == this; }
        }

        /// <summary>
        /// Position of this body cell relative to its head.
        /// </summary>
        internal HexPoint bodyOffset { get; private set; }

        public int lastSearchId;

        public int neighborSearchId;

        internal void AddBody(BubbleItem body, HexPoint offset)
        {
            body.head = this;
            body.bodyOffset = offset;
            _bodys.Add(body);
        }
    }
}
